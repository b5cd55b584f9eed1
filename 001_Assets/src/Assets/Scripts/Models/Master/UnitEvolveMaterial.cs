/*
 * Stores evolve material rows read from a binary stream in a three-level static dictionary, keyed
 * by evolve_group_id, then rarity, then item_id. Each record is four Int32 values in constructor
 * order, preceded by one record count. LoadAllBinary clears the dictionary first. Get returns the
 * whole item_id-to-row dictionary for one group and rarity.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class UnitEvolveMaterial
    {
        public UnitEvolveMaterial(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            ) {}

        
        public UnitEvolveMaterial(
            int evolve_group_id,
            int rarity,
            int item_id,
            int amount
        ){
            this.evolve_group_id = evolve_group_id;
            this.rarity = rarity;
            this.item_id = item_id;
            this.amount = amount;
        }

        public int evolve_group_id { get; private set; }
        public int rarity { get; private set; }
        public int item_id { get; private set; }
        public int amount { get; private set; }



        /// <summary>
        /// Outer key evolve_group_id, middle key rarity, inner key item_id, so one group and rarity
        /// can hold several material rows, each with its own amount.
        /// </summary>
        private static Dictionary<int, Dictionary<int, Dictionary<int, UnitEvolveMaterial>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, UnitEvolveMaterial>>>();



        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UnitEvolveMaterial(reader);

                cache.AddSafe(
                    model.evolve_group_id,
                    model.rarity,
                    model.item_id,
                    model
                );
            }
        }

        /// <summary>
        /// Returns null when either the group or the rarity is missing. Otherwise it returns the
        /// stored inner dictionary itself.
        /// </summary>
        public static Dictionary<int, UnitEvolveMaterial> Get(int evolve_group_id, int rarity)
        {
            Dictionary<int, Dictionary<int, UnitEvolveMaterial>> master01 = null;
            cache.TryGetValue(evolve_group_id, out master01);

            Dictionary<int, UnitEvolveMaterial> master02 = null;
            if (master01 != null)
                master01.TryGetValue(rarity, out master02);

            return master02;
        }
    }
}
