/*
 * Static table of subscription rows keyed by subscription_id, read from a binary stream as a count
 * followed by seven Int32 values per row. LoadAllBinary clears and refills the cache, and Get
 * returns the row for an id or null.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class Subscription
	{
		private static Dictionary<int, Subscription> cache = new Dictionary<int, Subscription>();
		public int subscription_id { get; private set; }
		public int value_1 { get; private set; }
		public int value_2 { get; private set; }
		public int value_3 { get; private set; }
		public int value_4 { get; private set; }
		/// <summary>
		/// available_day and interval_day are stored as given; nothing here computes dates from
		/// them.
		/// </summary>
		public int available_day { get; private set; }
		public int interval_day { get; private set; }

		public Subscription(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public Subscription(int subscription_id, int value_1, int value_2, int value_3, int value_4, int available_day, int interval_day)
		{
			this.subscription_id = subscription_id;
			this.value_1 = value_1;
			this.value_2 = value_2;
			this.value_3 = value_3;
			this.value_4 = value_4;
			this.available_day = available_day;
			this.interval_day = interval_day;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Subscription m = new Subscription(reader);
				// Add throws ArgumentException on a repeated subscription_id, which leaves only
				// the rows read before it.
				cache.Add(m.subscription_id, m);
			}
		}

		public static Subscription Get(int subscription_id)
		{
			Subscription m = null;
			// Unknown ids yield null.
			cache.TryGetValue(subscription_id, out m);
			return m;
		}
	}
}
