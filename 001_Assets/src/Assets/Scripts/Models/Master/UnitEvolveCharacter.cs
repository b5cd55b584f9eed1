/*
 * Holds unit_id and rarity pairs read from a binary master stream in a static list and finds them
 * by unit. LoadAllBinary clears the list, reads a record count, then reads that many records of
 * two Int32 values each, unit_id first.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class UnitEvolveCharacter
    {
        public UnitEvolveCharacter(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32()
            ) {}

        
        public UnitEvolveCharacter(
            int unit_id,
            int rarity
        ){
            this.unit_id = unit_id;
            this.rarity = rarity;
        }

        public int unit_id { get; private set; }
        public int rarity { get; private set; }



        private static List<UnitEvolveCharacter> cache = new List<UnitEvolveCharacter>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UnitEvolveCharacter(reader);
                cache.Add(model);
            }
        }

        public static List<UnitEvolveCharacter> Get(int unit_id)
        {
            // FindAll returns a new list, which is empty when no row has this unit_id.
            return cache.FindAll(d => d.unit_id == unit_id);
        }

        /// <summary>
        /// Returns the first row of the unit with the given rarity, or null when the unit has no
        /// rows or none of them match.
        /// </summary>
        public static UnitEvolveCharacter Get(int unit_id, int rarity)
        {
            var mList = Get (unit_id);
            if (mList.IsNullOrNotAny () == true) {
                return null;
            }

            var master = mList.Find(d => d.rarity == rarity);
            return master;
        }
    }
}
