/*
 * Maps a unit and a category to one weapon view row. Rows are read from a binary stream of three
 * Int32 values per record, after a record count. They are stored in a two-level static dictionary,
 * unit_id first and category second, which LoadAllBinary clears before filling.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class UnitWeaponView
    {
        public UnitWeaponView(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            ) {}

        
        public UnitWeaponView(
            int unit_id,
            int category,
            int weapon_id
        ){
            this.unit_id = unit_id;
            this.category = category;
            this.weapon_id = weapon_id;
        }

        public int unit_id { get; private set; }
        public int category { get; private set; }
        public int weapon_id { get; private set; }



        private static Dictionary<int, Dictionary<int, UnitWeaponView>> cache = new Dictionary<int, Dictionary<int, UnitWeaponView>>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UnitWeaponView(reader);

                cache.AddSafe(model.unit_id, model.category, model);
            }
        }

        public static UnitWeaponView Get(int unit_id, int category)
        {
            // Looks up unit_id and then category through DictionaryExtension.GetOrDefault.
            return DictionaryExtension.GetOrDefault(cache, unit_id, category);
        }
    }
}
