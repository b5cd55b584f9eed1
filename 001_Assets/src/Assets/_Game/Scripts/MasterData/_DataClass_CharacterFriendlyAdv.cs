/*
 * Loads extra episode records into a two-level static cache keyed by friendly_id and then by
 * level, each level mapped to a quest_id. Lookups return a pair's full level table, the levels
 * above a given level, a single level, or every record tied to a quest.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Master
{
	public class CharacterFriendlyAdv
	{
		static Dictionary<int, Dictionary<int, CharacterFriendlyAdv>> cache = new Dictionary<int, Dictionary<int, CharacterFriendlyAdv>>();

		public int friendly_id { get; private set; }
		public int lv { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }

		/// <summary>
		/// Three Int32 values followed by the title string, in parameter order.
		/// </summary>
		public CharacterFriendlyAdv(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadString())
		{
		}

		public CharacterFriendlyAdv(int friendly_id, int lv, int quest_id, string title)
		{
			this.friendly_id = friendly_id;
			this.lv = lv;
			this.quest_id = quest_id;
			this.title = title;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterFriendlyAdv(reader);
				// Outer key friendly_id, inner key lv.
				cache.AddSafe(data.friendly_id, data.lv, data);
			}
		}

		// 対象絆を取得
		public static Dictionary<int, CharacterFriendlyAdv> Get(int friendly_id)
		{
			Dictionary<int, CharacterFriendlyAdv> datas = null;
			cache.TryGetValue(friendly_id, out datas);

			return datas;
		}

		/// <summary>
		/// 指定questで解放される追加絆クエストリストを返す
		/// </summary>
		public static IEnumerable<CharacterFriendlyAdv> GetByQuestId(int quest_id)
		{
			// Flattens every pair's levels and filters by quest_id; the result is deferred and
			// empty when no record matches.
			return cache.SelectMany(c => c.Value.Values).Where(adv => adv.quest_id == quest_id);
		}

		public static Dictionary<int, int> GetUnlockLevelKeyAdvDict(int friendly_id, int lv)
		{
			var dict = new Dictionary<int, int>();//Key:追加絆Lv Value:追加絆questId

			// An unknown friendly_id returns an empty dictionary rather than null.
			if (!cache.ContainsKey(friendly_id)) return dict;
			
			// Keeps levels strictly above lv and maps each record's lv to its quest_id; with
			// levels 1, 2 and 3 and lv 1, the result is {2: quest of level 2, 3: quest of level
			// 3}.
			dict = cache.GetOrDefault(friendly_id).Where(x => x.Key > lv).ToDictionary(x => x.Value.lv, x => x.Value.quest_id);
			
			return dict;
		}
		
		/// <summary>
		/// 指定存在する追加絆IDを取得
		/// </summary>
		public static CharacterFriendlyAdv GetByLevelKey(int friendly_id, int lv)
		{
			// An unknown friendly_id returns null.
			if (!cache.ContainsKey(friendly_id)) return null;

			// A missing level makes FirstOrDefault return a default pair, whose null Value becomes
			// the result.
			var adv = cache.GetOrDefault(friendly_id).Where(
				x => x.Key == lv
			).FirstOrDefault().Value;

			return adv;
		}
	}
}
