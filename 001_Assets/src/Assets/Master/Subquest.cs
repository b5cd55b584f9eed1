/*
 * Static table of subquest rows keyed by sub_quest_id, loaded from a binary stream as a count
 * followed by rows of an id, two strings and an Int32. Get looks up one row or returns null, and
 * GetAll exposes every loaded row.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class Subquest
	{
		private static Dictionary<int, Subquest> cache = new Dictionary<int, Subquest>();
		public int sub_quest_id { get; private set; }
		public string banner_img { get; private set; }
		public string title { get; private set; }
		/// <summary>
		/// order is only stored; GetAll does not sort by it.
		/// </summary>
		public int order { get; private set; }

		public Subquest(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32())
		{
		}

		public Subquest(int sub_quest_id, string banner_img, string title, int order)
		{
			this.sub_quest_id = sub_quest_id;
			this.banner_img = banner_img;
			this.title = title;
			this.order = order;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Subquest m = new Subquest(reader);
				cache.AddSafe(m.sub_quest_id, m);
			}
		}

		public static Subquest Get(int sub_quest_id)
		{
			Subquest m = null;
			cache.TryGetValue(sub_quest_id, out m);
			return m;
		}
		public static IEnumerable<Subquest> GetAll()
		{
			// Values is a live view of the cache, so enumerating it while LoadAllBinary runs
			// throws InvalidOperationException.
			return cache.Values;
		}
	}
}
