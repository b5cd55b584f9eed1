/*
 * Loads login bonus sheet rows from a binary stream into a static cache keyed by login bonus id
 * and then sheet id. Each row pairs a sheet with a next sheet id, and lookups answer from the
 * cache after LoadAllBinary has run.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class LoginBonusNormal
    {
        public int login_bonus_id { get; private set; }
        public int sheet_id { get; private set; }
        public int next_sheet_id { get; private set; }

        /// <summary>
        /// Reads three Int32s in field order: login bonus id, sheet id, then next sheet id.
        /// </summary>
        public LoginBonusNormal(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public LoginBonusNormal(int login_bonus_id, int sheet_id, int next_sheet_id)
        {
            this.login_bonus_id = login_bonus_id;
            this.sheet_id = sheet_id;
            this.next_sheet_id = next_sheet_id;
        }

        private static Dictionary<int, Dictionary<int, LoginBonusNormal>> cache = new Dictionary<int, Dictionary<int, LoginBonusNormal>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new LoginBonusNormal(reader);
                cache.AddSafe(value.login_bonus_id, value.sheet_id, value);
            }
        }

        /// <summary>
        /// Both keys are needed to reach a row, and a missing pair returns whatever GetOrDefault
        /// yields.
        /// </summary>
        public static LoginBonusNormal Get(int login_bonus_id, int sheet_id)
        {
            return cache.GetOrDefault(login_bonus_id, sheet_id);
        }
    }
}
