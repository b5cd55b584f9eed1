/*
 * Reads login bonus conversation rows from a binary stream and serves them from a static
 * three-level cache keyed by login bonus id, unit id and script file. LoadAllBinary must run
 * before either Get, because both lookups read only that cache, and each load discards whatever an
 * earlier load stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    /// <summary>
    /// ログインボーナスの会話表示設定
    /// </summary>
    public class LoginBonusCharacter
    {
        public int login_bonus_id { get; private set; }
        public int unit_id { get; private set; }
        public string script_file { get; private set; }
        public int weight { get; private set; }

        /// <summary>
        /// Fields come off the stream in argument order, since C# evaluates arguments left to
        /// right: two Int32s, a length-prefixed string, then the weight Int32.
        /// </summary>
        public LoginBonusCharacter(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString(),
            reader.ReadInt32()
        )
        {
        }

        public LoginBonusCharacter(int login_bonus_id, int unit_id, string script_file, int weight)
        {
            this.login_bonus_id = login_bonus_id;
            this.unit_id = unit_id;
            this.script_file = script_file;
            this.weight = weight;
        }

        private static Dictionary<int, Dictionary<int, Dictionary<string, LoginBonusCharacter>>> cache = new Dictionary<int, Dictionary<int, Dictionary<string, LoginBonusCharacter>>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            // The stream starts with a record count, and a count of zero or less loads nothing and
            // leaves the cache empty.
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new LoginBonusCharacter(reader);
                cache.AddSafe(value.login_bonus_id, value.unit_id, value.script_file, value);
            }
        }

        /// <summary>
        /// Flattens every unit and script entry under one login bonus id into a single array, or
        /// returns null when the id was never loaded. For example, unit 10 with scripts a and b
        /// plus unit 11 with script c yields three entries.
        /// </summary>
        public static LoginBonusCharacter[] Get(int login_bonus_id)
        {
            if (!cache.ContainsKey(login_bonus_id))
            {
                return null;
            }

            var list = new List<LoginBonusCharacter>();
            foreach (var d1 in cache[login_bonus_id])
            {
                list.AddRange(d1.Value.Values.ToArray());
            }
            return list.ToArray();
        }

        public static LoginBonusCharacter Get(int login_bonus_id, int unit_id, string scriptFile)
        {
            return cache.GetOrDefault(login_bonus_id, unit_id, scriptFile);
        }
    }
}
