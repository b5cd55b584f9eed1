/*
 * Keeps each unit's skill ids, read from a binary master stream, one row per unit_id in a static
 * dictionary. A record is fourteen Int32 values in constructor order after a leading count, and
 * LoadAllBinary clears the old rows before reading. Get finds a unit's row. GetSBSkillId on that
 * row picks the sb skill id for a power-up count, falling back to the base sb_skill_id.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class UnitSkill
    {
        /// <summary>
        /// Arguments are evaluated left to right, so each ReadInt32 fills the parameter at the same
        /// position. Adding or moving a column means changing both lists together, or every later
        /// field is misread.
        /// </summary>
        public UnitSkill(BinaryReader reader) :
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
                reader.ReadInt32(),
                reader.ReadInt32()
            ) {}

        
        public UnitSkill(
            int unit_id,
            int passive_skill_id,
            int active_skill_id,
            int follow_skill_id,
            int counter_skill_id,
            int sb_skill_id,
            int sb_skill_id_lv_1,
            int sb_skill_id_lv_2,
            int sb_skill_id_lv_3,
            int sb_skill_id_lv_4,
            int sb_skill_id_lv_5,
            int friend_skill_id,
            int skill_cutin_type,
            int skill_cutin_image_id
        ){
            this.unit_id = unit_id;
            this.passive_skill_id = passive_skill_id;
            this.active_skill_id = active_skill_id;
            this.follow_skill_id = follow_skill_id;
            this.counter_skill_id = counter_skill_id;
            this.sb_skill_id = sb_skill_id;
            this.sb_skill_id_lv_1 = sb_skill_id_lv_1;
            this.sb_skill_id_lv_2 = sb_skill_id_lv_2;
            this.sb_skill_id_lv_3 = sb_skill_id_lv_3;
            this.sb_skill_id_lv_4 = sb_skill_id_lv_4;
            this.sb_skill_id_lv_5 = sb_skill_id_lv_5;
            this.friend_skill_id = friend_skill_id;
            this.skill_cutin_type = skill_cutin_type;
            this.skill_cutin_image_id = skill_cutin_image_id;
        }

        public int unit_id { get; private set; }
        public int passive_skill_id { get; private set; }
        public int active_skill_id { get; private set; }
        public int follow_skill_id { get; private set; }
        public int counter_skill_id { get; private set; }
        public int sb_skill_id { get; private set; }
        public int sb_skill_id_lv_1 { get; private set; }
        public int sb_skill_id_lv_2 { get; private set; }
        public int sb_skill_id_lv_3 { get; private set; }
        public int sb_skill_id_lv_4 { get; private set; }
        public int sb_skill_id_lv_5 { get; private set; }
        public int friend_skill_id { get; private set; }
        public int skill_cutin_type { get; private set; }
        public int skill_cutin_image_id { get; private set; }



        private static Dictionary<int, UnitSkill> cache = new Dictionary<int, UnitSkill>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UnitSkill(reader);
                // Dictionary.Add throws ArgumentException on a second row with the same unit_id.
                // That stops the load partway, keeping the rows read so far.
                cache.Add(model.unit_id, model);
            }
        }

        /// <summary>
        /// Returns null when the unit has no row.
        /// </summary>
        public static UnitSkill Get(int unit_id)
        {
            UnitSkill master = null;
            cache.TryGetValue(unit_id, out master);

            return master;
        }

        /// <summary>
        /// Counts 1 to 5 select the matching level field. Any other value, including 0, negatives
        /// and anything above 5, returns sb_skill_id. For example, 3 gives sb_skill_id_lv_3 and 6
        /// gives sb_skill_id.
        /// </summary>
        public int GetSBSkillId(int powerupCount)
        {
            switch (powerupCount)
            {
                case 1:
                    return sb_skill_id_lv_1;
                case 2:
                    return sb_skill_id_lv_2;
                case 3:
                    return sb_skill_id_lv_3;
                case 4:
                    return sb_skill_id_lv_4;
                case 5:
                    return sb_skill_id_lv_5;
                default:
                    return sb_skill_id;
            }
        }
    }
}
