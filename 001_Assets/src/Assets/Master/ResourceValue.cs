/*
 * Holds a static, in-memory table of rows, each with one id and ten integer values, filled from a
 * binary stream and looked up by id. LoadAllBinary reads a count and then that many rows through
 * the reader constructor, storing each in the shared cache keyed by resource_value_id. Get reads
 * from that cache, so it returns null for every id until a load has run.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class ResourceValue
	{
		/// <summary>
		/// Shared by every caller and keyed by resource_value_id; each load replaces its contents.
		/// </summary>
		private static Dictionary<int, ResourceValue> cache = new Dictionary<int, ResourceValue>();
		public int resource_value_id { get; private set; }
		public int value_1 { get; private set; }
		public int value_2 { get; private set; }
		public int value_3 { get; private set; }
		public int value_4 { get; private set; }
		public int value_5 { get; private set; }
		public int value_6 { get; private set; }
		public int value_7 { get; private set; }
		public int value_8 { get; private set; }
		public int value_9 { get; private set; }
		public int value_10 { get; private set; }

		/// <summary>
		/// Reads eleven Int32 values in argument order, so the stream layout must be the id
		/// followed by value_1 through value_10.
		/// </summary>
		public ResourceValue(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public ResourceValue(int resource_value_id, int value_1, int value_2, int value_3, int value_4, int value_5, int value_6, int value_7, int value_8, int value_9, int value_10)
		{
			this.resource_value_id = resource_value_id;
			this.value_1 = value_1;
			this.value_2 = value_2;
			this.value_3 = value_3;
			this.value_4 = value_4;
			this.value_5 = value_5;
			this.value_6 = value_6;
			this.value_7 = value_7;
			this.value_8 = value_8;
			this.value_9 = value_9;
			this.value_10 = value_10;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			// Clearing first means a second load replaces rows rather than merging them.
			cache.Clear();
			// Row count prefix; zero or a negative count leaves the cache empty after the clear.
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				ResourceValue m = new ResourceValue(reader);
				cache.AddSafe(m.resource_value_id, m);
			}
		}

		public static ResourceValue Get(int resource_value_id)
		{
			ResourceValue m = null;
			// TryGetValue leaves m null when the id is absent, so a miss returns null rather than
			// throwing.
			cache.TryGetValue(resource_value_id, out m);
			return m;
		}
	}
}
