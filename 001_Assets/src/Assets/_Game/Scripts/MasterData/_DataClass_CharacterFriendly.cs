/*
 * Loads character pair records keyed by friendly_id, each linking two character ids and a
 * growth_type. Records can be fetched by id, by either member character, or by an unordered pair
 * of character ids.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CharacterFriendly
	{
		static Dictionary<int, CharacterFriendly> cache = new Dictionary<int, CharacterFriendly>();

		public int friendly_id { get; private set; }
		public int character_id_1 { get; private set; }
		public int character_id_2 { get; private set; }
		public int growth_type { get; private set; }

		public CharacterFriendly(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public CharacterFriendly(int friendly_id, int character_id_1, int character_id_2, int growth_type)
		{
			this.friendly_id = friendly_id;
			this.character_id_1 = character_id_1;
			this.character_id_2 = character_id_2;
			this.growth_type = growth_type;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterFriendly(reader);
				// Add throws on a repeated friendly_id.
				cache.Add(data.friendly_id, data);
			}
		}

		public static CharacterFriendly Get(int friendly_id)
		{
			CharacterFriendly data = null;
			cache.TryGetValue(friendly_id, out data);
			return data;
		}

		public static IEnumerable<CharacterFriendly> GetByCharacter(int character_id)
		{
			// Matches the character on either side, so a pair with ids 3 and 7 is returned for 3
			// and for 7; the query is deferred over the live cache.
			return cache.Values.Where(f => f.character_id_1 == character_id || f.character_id_2 == character_id);
		}

		// 2キャラクターのIDから絆を取得
		public static CharacterFriendly Get(int chara1Id, int chara2Id)
		{
			CharacterFriendly data = null;

			// Sorting the pair lets callers pass ids in any order: Get(7, 3) gives lowId 3 and
			// highId 7. A record is found only if it stores the lower id in character_id_1.
			int lowId = chara1Id <= chara2Id ? chara1Id : chara2Id;
			int highId = chara1Id <= chara2Id ? chara2Id : chara1Id;

			var found = cache.FirstOrDefault(
				pair =>
					lowId == pair.Value.character_id_1 &&
					highId == pair.Value.character_id_2
			);

			// With no match, FirstOrDefault yields a default pair whose Value is null, which is
			// caught here before the second lookup.
			if (found.Value == null) return null;
			cache.TryGetValue(found.Key, out data);

			return data;
		}
	}
}
