/*
 * Reads enemy rows that mix Int32 and length-prefixed string fields from a binary stream into a
 * static dictionary keyed by enemy_id. LoadAllBinary must run before Get or GetIds return
 * anything, and GetIds hands back the ids as a new array.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Enemy
	{
		/// <summary>
		/// The ReadInt32 and ReadString calls alternate exactly as the parameters do, so the stream
		/// must carry an int, a string, four ints, two strings, then an int.
		/// </summary>
		public Enemy(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32()
		){ }
		public Enemy(
			int enemy_id,
			string name,
			int style,
			int enemy_type,
			int enemy_model_id,
			int enemy_model_scale,
			string enemy_cuesheet_id,
			string enemy_se_cuesheet_id,
			int boss_name_id
		)
		{
			this.enemy_id = enemy_id;
			this.name = name;
			this.style = style;
			this.enemy_type = enemy_type;
			this.enemy_model_id = enemy_model_id;
			this.enemy_model_scale = enemy_model_scale;
			this.enemy_cuesheet_id = enemy_cuesheet_id;
			this.enemy_se_cuesheet_id = enemy_se_cuesheet_id;
			this.boss_name_id = boss_name_id;
		}
		private static Dictionary<int, Enemy> cache = new Dictionary<int, Enemy>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new Enemy(reader);
				cache.Add(item.enemy_id, item);
			}
		}
		public static int[] GetIds()
		{
			// ToArray copies the keys, so the array stays unchanged if the cache is later cleared
			// and reloaded; its order is the dictionary's enumeration order and is not sorted.
			return cache.Keys.ToArray();
		}
		public static Enemy Get(int enemy_id)
		{
			Enemy item = null;
			cache.TryGetValue(enemy_id, out item);
			return item;
		}
		public int enemy_id { get; private set; }
		public string name { get; private set; }
		public int style { get; private set; }
		public int enemy_type { get; private set; }
		public int enemy_model_id { get; private set; }
		public int enemy_model_scale { get; private set; }
		public string enemy_cuesheet_id { get; private set; }
		public string enemy_se_cuesheet_id { get; private set; }
		public int boss_name_id { get; private set; }
	}
}
