/*
 * Loads a table of records keyed by three integers from a binary stream into a static three-level
 * dictionary, then answers lookups on that triple. LoadAllBinary must run before Get or
 * ContainsKey can find anything, and each run replaces the earlier contents.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CountSuffix
	{
		/// <summary>
		/// C# evaluates these arguments left to right, so each record in the stream must hold three
		/// Int32 values and then one length-prefixed string, in parameter order.
		/// </summary>
		public CountSuffix(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString()
		){ }
		public CountSuffix(
			int resource_type,
			int item_category,
			int is_weapon,
			string name
		)
		{
			this.resource_type = resource_type;
			this.item_category = item_category;
			this.is_weapon = is_weapon;
			this.name = name;
		}
		/// <summary>
		/// Nested by resource_type, then item_category, then is_weapon.
		/// </summary>
		private static Dictionary<int, Dictionary<int, Dictionary<int, CountSuffix>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, CountSuffix>>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new CountSuffix(reader);
				cache.AddSafe(item.resource_type, item.item_category, item.is_weapon, item);
			}
		}
		public static CountSuffix Get(int resource_type, int item_category, int is_weapon)
		{
			return cache.GetOrDefault(resource_type, item_category, is_weapon);
		}
		public static bool ContainsKey(int resource_type, int item_category, int is_weapon)
		{
			return cache.ContainsKey(resource_type, item_category, is_weapon);
		}
		public int resource_type { get; private set; }
		public int item_category { get; private set; }
		public int is_weapon { get; private set; }
		public string name { get; private set; }
	}
}
