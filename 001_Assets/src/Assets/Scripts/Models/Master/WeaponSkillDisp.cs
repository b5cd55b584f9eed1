/*
 * Holds display data for weapon skills, read from a binary stream after a leading count. Each
 * record is two Int32 values, two strings and one Int32. Rows sit in a static dictionary keyed by
 * disp_skill_id, which is cleared at the start of each load.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class WeaponSkillDisp
    {
        /// <summary>
        /// Reads disp_skill_id and rarity as Int32, name and description as length-prefixed
        /// strings, then icon_id, all in constructor order.
        /// </summary>
        public WeaponSkillDisp(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString(),
                reader.ReadInt32()
            ) {}

        
        public WeaponSkillDisp(
            int disp_skill_id,
            int rarity,
            string name,
            string description,
            int icon_id
        ){
            this.disp_skill_id = disp_skill_id;
            this.rarity = rarity;
            this.name = name;
            this.description = description;
            this.icon_id = icon_id;
        }

        public int disp_skill_id { get; private set; }
        public int rarity { get; private set; }
        public string name { get; private set; }
        public string description { get; private set; }
        public int icon_id { get; private set; }



        private static Dictionary<int, WeaponSkillDisp> cache = new Dictionary<int, WeaponSkillDisp>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new WeaponSkillDisp(reader);
                // Dictionary.Add throws ArgumentException when two rows share a disp_skill_id,
                // ending the load with the earlier rows kept.
                cache.Add(model.disp_skill_id, model);
            }
        }

        /// <summary>
        /// Returns null when the id is not loaded.
        /// </summary>
        public static WeaponSkillDisp Get(int disp_skill_id)
        {
            WeaponSkillDisp master = null;
            cache.TryGetValue(disp_skill_id, out master);

            return master;
        }
    }
}
