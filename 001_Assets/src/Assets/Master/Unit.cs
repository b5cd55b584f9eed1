/*
 * Holds unit rows in a static cache keyed by unit_id, loaded from a binary stream, and builds
 * display names for them. LoadAllBinary clears the cache, reads a count and that many rows, and
 * files each row through AddSafe; GetIds and Get read the cache. Name prefers the row's own name,
 * then a name copied earlier from Character.Get(character_id) into _tmpName, so the Character
 * table must be loaded before a unit without its own name is displayed. NameWithNickname and
 * NameWithNickname2 both put the nickname before Name, with different separators.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Master
{
	public class Unit
	{
		private static Dictionary<int, Unit> cache = new Dictionary<int, Unit>();
		public int unit_id { get; private set; }
		public int character_id { get; private set; }
		public string nickname { get; private set; }
		public int style { get; private set; }
		public int rarity { get; private set; }
		public int max_rarity { get; private set; }
		public int level_growth_type { get; private set; }
		public int evolve_group_id { get; private set; }
		public int hp { get; private set; }
		public int hp_max { get; private set; }
		public int attack { get; private set; }
		public int attack_max { get; private set; }
		public int defense { get; private set; }
		public int defense_max { get; private set; }
		public int speed { get; private set; }
		public int speed_max { get; private set; }
		public int search { get; private set; }
		public int search_max { get; private set; }
		public string gacha_words { get; private set; }
		public int card_center_pos { get; private set; }
		public int order { get; private set; }
		public int default_weapon_id { get; private set; }

		/// <summary>
		/// Read from the stream and kept private; when it is null or empty, Name falls back to the
		/// character's name.
		/// </summary>
		private string name;
		/// <summary>
		/// Per-instance memo of the character's name, filled on the first successful fallback in
		/// Name.
		/// </summary>
		private string _tmpName;

		/// <summary>
		/// The stream order is two Int32 values, two strings (nickname, then the private name),
		/// fifteen Int32 values, the gacha_words string and three Int32 values, matching the
		/// constructor's parameters exactly.
		/// </summary>
		public Unit(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public Unit(int unit_id, int character_id, string nickname, string name, int style, int rarity, int max_rarity, int level_growth_type, int evolve_group_id, int hp, int hp_max, int attack, int attack_max, int defense, int defense_max, int speed, int speed_max, int search, int search_max, string gacha_words, int card_center_pos, int order, int default_weapon_id)
		{
			this.unit_id = unit_id;
			this.character_id = character_id;
			this.nickname = nickname;
			this.name = name;
			this.style = style;
			this.rarity = rarity;
			this.max_rarity = max_rarity;
			this.level_growth_type = level_growth_type;
			this.evolve_group_id = evolve_group_id;
			this.hp = hp;
			this.hp_max = hp_max;
			this.attack = attack;
			this.attack_max = attack_max;
			this.defense = defense;
			this.defense_max = defense_max;
			this.speed = speed;
			this.speed_max = speed_max;
			this.search = search;
			this.search_max = search_max;
			this.gacha_words = gacha_words;
			this.card_center_pos = card_center_pos;
			this.order = order;
			this.default_weapon_id = default_weapon_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Unit m = new Unit(reader);
				cache.AddSafe(m.unit_id, m);
			}
		}

		public static int[] GetIds()
		{
			// ToArray copies the keys, so the array can be kept across a later reload; its order
			// is the dictionary's enumeration order.
			return cache.Keys.ToArray();
		}

		public static Unit Get(int unit_id)
		{
			Unit m = null;
			cache.TryGetValue(unit_id, out m);
			return m;
		}

		public string Name
		{
			get
			{
				// A non-empty name of the unit's own wins over any fallback.
				if (!string.IsNullOrEmpty(this.name))
				{
					return this.name;
				}
				if (!string.IsNullOrEmpty(this._tmpName))
				{
					return this._tmpName;
				}

				// On a miss this logs an error and returns an empty string without caching
				// anything, so the lookup repeats on every later access.
				Character mCharacter = Character.Get(this.character_id);
				if (mCharacter == null)
				{
					Debug.LogError("mCharacterがnull id "+this.character_id);
					return string.Empty;
				}
				// Once stored, this name is reused, so a later change in the Character data does
				// not change this unit's Name.
				this._tmpName = mCharacter.name;
				return this._tmpName;
			}
		}

		public string NameWithNickname
		{
			get
			{
				// Example: nickname "A" and Name "B" give "A B"; an empty Name gives "A ".
				return string.Format("{0} {1}", this.nickname, this.Name);
			}
		}
		public string NameWithNickname2
		{
			get
			{
				// The same inputs give "A : B".
				return string.Format("{0} : {1}", this.nickname, this.Name);
			}
		}
	}
}
