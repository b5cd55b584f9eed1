/*
 * Holds weapon master rows read from a binary stream, one per weapon_id in a static dictionary.
 * Each record follows the constructor order after a leading count, mixing Int32 and
 * length-prefixed string values. LoadAllBinary clears the old rows first. Get returns the row for
 * an id, or null.
 */
using System.Collections.Generic;
using System.IO;


namespace Jallalio.Master
{
    public class Weapon
    {
        /// <summary>
        /// Read order: weapon_id and category as Int32, name and description as strings, ten Int32
        /// values from normal_attack_id to sell_coin, se_cuesheet_id as a string, then
        /// default_flag. The stream must match this order exactly, or every later field is misread.
        /// </summary>
        public Weapon(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString(),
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
                reader.ReadString(),
                reader.ReadInt32()
            ) {}

        
        public Weapon(
            int weapon_id,
            int category,
            string name,
            string description,
            int normal_attack_id,
            int rarity,
            int hp,
            int sp,
            int attack,
            int defense,
            int speed,
            int search,
            int critical_per,
            int sell_coin,
            string se_cuesheet_id,
            int default_flag
        ){
            this.weapon_id = weapon_id;
            this.category = category;
            this.name = name;
            this.description = description;
            this.normal_attack_id = normal_attack_id;
            this.rarity = rarity;
            this.hp = hp;
            this.sp = sp;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.search = search;
            this.critical_per = critical_per;
            this.sell_coin = sell_coin;
            this.se_cuesheet_id = se_cuesheet_id;
            this.default_flag = default_flag;
        }

        public int weapon_id { get; private set; }
        public int category { get; private set; }
        public string name { get; private set; }
        public string description { get; private set; }
        public int normal_attack_id { get; private set; }
        public int rarity { get; private set; }
        public int hp { get; private set; }
        public int sp { get; private set; }
        public int attack { get; private set; }
        public int defense { get; private set; }
        public int speed { get; private set; }
        public int search { get; private set; }
        public int critical_per { get; private set; }
        public int sell_coin { get; private set; }
        public string se_cuesheet_id { get; private set; }
        public int default_flag { get; private set; }
		/// <summary>
		/// True only when default_flag is 1; 0 and any other value count as not default.
		/// </summary>
		public bool IsDefault { get { return default_flag == 1; } }


        private static Dictionary<int, Weapon> cache = new Dictionary<int, Weapon>();


        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new Weapon(reader);

                cache.AddSafe(model.weapon_id, model);
            }
        }

        /// <summary>
        /// Returns null for a weapon_id that was not loaded.
        /// </summary>
        public static Weapon Get(int weapon_id)
        {
            Weapon master = null;
            cache.TryGetValue(weapon_id, out master);

            return master;
        }
    }
}
