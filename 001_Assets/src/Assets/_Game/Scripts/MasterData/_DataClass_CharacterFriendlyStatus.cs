/*
 * Loads the friendly-status bonus rows from a binary stream into a static cache keyed by
 * growth_type, in file order within each growth type. It then answers two questions for one growth
 * type: which bonuses are granted at each level above a given level, and what all bonuses up to a
 * level add up to. LoadAllBinary must run first, because both queries read only the cache. For an
 * unknown growth type they return an empty list or a Parameter of all zeros. Rows are summed into
 * a fixed array indexed by status_type - 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Jallalio.Model;

namespace Jallalio.Master
{
	public class CharacterFriendlyStatus
	{
		static Dictionary<int, List<CharacterFriendlyStatus>> cache = new Dictionary<int, List<CharacterFriendlyStatus>>();

		// ステータス値の配列は FriendlyStatusType - 1 を添字にする (索敵 = 6)
		const int STATUS_ARY_LENGTH = (int)FriendlyStatusType.SEARCH;

		public int growth_type { get; private set; }
		public int lv { get; private set; }
		public int status_type { get; private set; }
		public int status_value { get; private set; }

		public CharacterFriendlyStatus(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public CharacterFriendlyStatus(int growth_type, int lv, int status_type, int status_value)
		{
			this.growth_type = growth_type;
			this.lv = lv;
			this.status_type = status_type;
			this.status_value = status_value;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterFriendlyStatus(reader);
				if (!cache.ContainsKey(data.growth_type))
				{
					cache.Add(data.growth_type, new List<CharacterFriendlyStatus>());
				}
				cache[data.growth_type].Add(data);
			}
		}

		static int[] ToStatusAry(IEnumerable<CharacterFriendlyStatus> statuses)
		{
			var ary = new int[STATUS_ARY_LENGTH];
			foreach (var status in statuses)
			{
				// status_type must lie between 1 and STATUS_ARY_LENGTH, or this line throws
				// IndexOutOfRangeException. Several rows of the same type at one level add
				// together.
				ary[status.status_type - 1] += status.status_value;
			}
			return ary;
		}

		// 指定Lvより上のLvごとに、そのLvで付くボーナス値の配列を返す
		public static List<Tuple<int, int[]>> GetBonusStatusAryByLv(int growth_type, int lv)
		{
			if (!cache.ContainsKey(growth_type)) return new List<Tuple<int, int[]>>();

			return cache[growth_type].Where(x => x.lv > lv)
				.GroupBy(x => x.lv)
				.OrderBy(group => group.Key)
				.Select(group => Tuple.Create(group.Key, ToStatusAry(group)))
				.ToList();
		}

		// 指定Lvまでに付いたボーナス値の合計
		public static Parameter GetCurrentStatusSumValueAry(int growth_type, int lv)
		{
			var ary = ToStatusAry(cache.ContainsKey(growth_type) ? cache[growth_type].Where(x => x.lv <= lv) : Enumerable.Empty<CharacterFriendlyStatus>());
			// The second Parameter argument is always 0. For example, rows HP +10 at lv 2 and HP
			// +5 at lv 5, queried with lv 4, give HP 10 and zero for the rest.
			return new Parameter(
				ary[(int)FriendlyStatusType.HP - 1],
				0,
				ary[(int)FriendlyStatusType.ATTACK - 1],
				ary[(int)FriendlyStatusType.DEFENSE - 1],
				ary[(int)FriendlyStatusType.SPEED - 1],
				ary[(int)FriendlyStatusType.SEARCH - 1]);
		}
	}
}
