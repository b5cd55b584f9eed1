/*
 * Loads tip rows from a binary stream into a static cache keyed by tips_id; each row holds an id,
 * two strings, an Int32 weight and two date strings. Get returns one tip or null, and GetAll
 * exposes all loaded tips.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class Tips
	{
		private static Dictionary<int, Tips> cache = new Dictionary<int, Tips>();
		public int tips_id { get; private set; }
		public string image { get; private set; }
		public string title { get; private set; }
		/// <summary>
		/// weight is only stored; no weighted choice happens here.
		/// </summary>
		public int weight { get; private set; }
		/// <summary>
		/// start_at and end_at stay unparsed strings.
		/// </summary>
		public string start_at { get; private set; }
		public string end_at { get; private set; }

		public Tips(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadString(), reader.ReadString())
		{
		}

		public Tips(int tips_id, string image, string title, int weight, string start_at, string end_at)
		{
			this.tips_id = tips_id;
			this.image = image;
			this.title = title;
			this.weight = weight;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Tips m = new Tips(reader);
				cache.AddSafe(m.tips_id, m);
			}
		}

		public static Tips Get(int tips_id)
		{
			Tips m = null;
			cache.TryGetValue(tips_id, out m);
			return m;
		}
		public static IEnumerable<Tips> GetAll()
		{
			// A live Values view of the cache; an empty table yields an empty sequence.
			return cache.Values;
		}
	}
}
