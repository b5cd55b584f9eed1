/*
 * Loads unit growth master rows from a binary stream and keeps them in a static dictionary keyed
 * by level_growth_type. Each record is twelve Int32 values in constructor parameter order, after a
 * leading record count. LoadAllBinary clears the old rows first, so it replaces them rather than
 * merging. GrowthModel.GetUnitExp turns a row's exp_min, exp_max and exp into its section arrays.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class UnitGrowth
    {
        /// <summary>
        /// Arguments are evaluated left to right, so the stream order must match the constructor
        /// parameters exactly. Note that exp_max comes before exp_min.
        /// </summary>
        public UnitGrowth(BinaryReader reader) :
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
                reader.ReadInt32()
            ) {}

        
        public UnitGrowth(
            int level_growth_type,
            int hp,
            int attack,
            int defense,
            int speed,
            int search,
            int lvup_coin,
            int lvup_coin_min,
            int lvup_coin_max,
            int exp,
            int exp_max,
            int exp_min
        ){
            this.level_growth_type = level_growth_type;
            this.hp = hp;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.search = search;
            this.lvup_coin = lvup_coin;
            this.lvup_coin_min = lvup_coin_min;
            this.lvup_coin_max = lvup_coin_max;
            this.exp = exp;
            this.exp_max = exp_max;
            this.exp_min = exp_min;
        }

        public int level_growth_type { get; private set; }
        public int hp { get; private set; }
        public int attack { get; private set; }
        public int defense { get; private set; }
        public int speed { get; private set; }
        public int search { get; private set; }
        public int lvup_coin { get; private set; }
        public int lvup_coin_min { get; private set; }
        public int lvup_coin_max { get; private set; }
        public int exp { get; private set; }
        public int exp_max { get; private set; }
        public int exp_min { get; private set; }



        private static Dictionary<int, UnitGrowth> cache = new Dictionary<int, UnitGrowth>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UnitGrowth(reader);

                // Keyed by level_growth_type, which is also the key GrowthModel caches its unit
                // models under.
                cache.AddSafe(model.level_growth_type, model);
            }
        }

        /// <summary>
        /// Returns null when no row has this growth type.
        /// </summary>
        public static UnitGrowth Get(int level_growth_type)
        {
            UnitGrowth master = null;
            cache.TryGetValue(level_growth_type, out master);
            return master;
        }
    }
}
