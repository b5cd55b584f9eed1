/*
 * Loads login bonus rows from a binary stream into a static dictionary keyed by login_bonus_id.
 * Get and the three id properties all read it and need LoadAllBinary to have run. Each property
 * scans the cache for the first row of one LoginBonusType and returns its key, or 0 when none
 * matches.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class LoginBonus {
		public LoginBonus(int login_bonus_id, int login_bonus_type, string login_bonus_name, int max_day, int background_id, string prefab, string start_at, string end_at) {
			this.login_bonus_id = login_bonus_id;
			this.login_bonus_type = login_bonus_type;
			this.login_bonus_name = login_bonus_name;
			this.max_day = max_day;
			this.background_id = background_id;
			this.prefab = prefab;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		/// <summary>
		/// Eight reads in parameter order, with start_at and end_at kept as unparsed strings.
		/// </summary>
		public LoginBonus(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString()
		){}

		/// <summary>
		/// A repeated login_bonus_id throws from Dictionary.Add after the cache was cleared,
		/// leaving it partly filled.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				LoginBonus bizObj = new LoginBonus(reader);
				cache.Add(bizObj.login_bonus_id, bizObj);
			}
		}

		/// <summary>
		/// Scans in dictionary enumeration order, so with several birthday rows only one id comes
		/// back. 0 also means no match, and a caller can't tell that apart from a real id of 0.
		/// </summary>
		public static int BirthdayTestId {
			get {
				foreach (var bonus in cache) {
					if (bonus.Value.login_bonus_type == (int)LoginBonusType.BIRTHDAY) {
						return bonus.Key;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// Does the same scan as BirthdayTestId for the event type, and returns 0 when no event row
		/// was loaded.
		/// </summary>
		public static int EventTestId {
			get {
				foreach (var bonus in cache) {
					if (bonus.Value.login_bonus_type == (int)LoginBonusType.EVENT) {
						return bonus.Key;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// Does the same scan for the test type. Each read repeats the full scan rather than
		/// keeping the answer.
		/// </summary>
		public static int TestId {
			get {
				foreach (var bonus in cache) {
					if (bonus.Value.login_bonus_type == (int)LoginBonusType.TEST) {
						return bonus.Key;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// Returns null for an unknown login_bonus_id.
		/// </summary>
		public static LoginBonus Get(int login_bonus_id) {
			LoginBonus ret = null;
			cache.TryGetValue(login_bonus_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int login_bonus_id { get; private set; }
		public int login_bonus_type { get; private set; }
		public string login_bonus_name { get; private set; }
		public int max_day { get; private set; }
		public int background_id { get; private set; }
		public string prefab { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, LoginBonus> cache = new Dictionary<int, LoginBonus>();

	}
}
