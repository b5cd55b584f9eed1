/*
 * Holds one row of quest gimmick detail data per instance and keeps every row loaded from a binary
 * stream in a static two-level lookup. LoadAllBinary reads a record count and then that many
 * fixed-size records of thirteen Int32 values each. It files each record under its gimmick_id and
 * then its gimmick_detail_id. Get looks a record up by that same key pair, so LoadAllBinary has to
 * run before any lookup returns data.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestGimmickDetail
    {
        /// <summary>
        /// Reads thirteen Int32 values in the order of the other constructor's parameters, because
        /// C# evaluates arguments left to right. The stream layout must match that order exactly:
        /// adding or moving a column here shifts every later field and every later record.
        /// </summary>
        public QuestGimmickDetail(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public QuestGimmickDetail(int gimmick_id, int gimmick_detail_id, int need_gimmick_value, int success_warning_value_bonus, int success_sp_bonus, int success_drop_rate, int success_drop_num, int failed_warning_value_penalty, int failed_sp_penalty, int effect_value_1, int effect_value_2, int effect_value_3, int gimmick_success_second)
        {
            this.gimmick_id = gimmick_id;
            this.gimmick_detail_id = gimmick_detail_id;
            this.need_gimmick_value = need_gimmick_value;
            this.success_warning_value_bonus = success_warning_value_bonus;
            this.success_sp_bonus = success_sp_bonus;
            this.success_drop_rate = success_drop_rate;
            this.success_drop_num = success_drop_num;
            this.failed_warning_value_penalty = failed_warning_value_penalty;
            this.failed_sp_penalty = failed_sp_penalty;
            this.effect_value_1 = effect_value_1;
            this.effect_value_2 = effect_value_2;
            this.effect_value_3 = effect_value_3;
            this.gimmick_success_second = gimmick_success_second;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Clearing first makes a reload replace the old rows rather than merge with them.
            cache.Clear();

            // The count prefix comes first; a count of zero or less leaves the cache empty.
            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestGimmickDetail(reader);
                cache.AddSafe(record.gimmick_id, record.gimmick_detail_id, record);
            }
        }

        /// <summary>
        /// The outer key is gimmick_id and the inner key is gimmick_detail_id, the same argument
        /// order passed to AddSafe and GetOrDefault.
        /// </summary>
        private static Dictionary<int, Dictionary<int, QuestGimmickDetail>> cache = new Dictionary<int, Dictionary<int, QuestGimmickDetail>>();

        public static QuestGimmickDetail Get(int gimmick_id, int gimmick_detail_id) => cache.GetOrDefault(gimmick_id, gimmick_detail_id);

        /// <summary>
        /// Setters are private, so these values change only through the constructors.
        /// </summary>
        public int gimmick_id { get; private set; }
        public int gimmick_detail_id { get; private set; }
        public int need_gimmick_value { get; private set; }
        public int success_warning_value_bonus { get; private set; }
        public int success_sp_bonus { get; private set; }
        public int success_drop_rate { get; private set; }
        public int success_drop_num { get; private set; }
        public int failed_warning_value_penalty { get; private set; }
        public int failed_sp_penalty { get; private set; }
        public int effect_value_1 { get; private set; }
        public int effect_value_2 { get; private set; }
        public int effect_value_3 { get; private set; }
        public int gimmick_success_second { get; private set; }

    }
}
