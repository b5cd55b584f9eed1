/*
 * Reads recipe rows from a binary stream into a static dictionary keyed by recipe_id and returns
 * them through Get. Each record mixes types: an Int32 id, two strings, five Int32 values and two
 * more strings. start_at and end_at are kept as the raw strings read from the stream, with no
 * parsing here.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class Recipe
    {
        /// <summary>
        /// Reads in the exact order of the second constructor's parameters. The strings are
        /// length-prefixed, so reading an Int32 where a string was written misaligns the rest of
        /// the stream.
        /// </summary>
        public Recipe(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString()
            )
        { }

        public Recipe(int recipe_id, string name, string description, int need_coin, int resource_type, int resource_id, int resource_value_id, int amount_box_id, string start_at, string end_at)
        {
            this.recipe_id = recipe_id;
            this.name = name;
            this.description = description;
            this.need_coin = need_coin;
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.resource_value_id = resource_value_id;
            this.amount_box_id = amount_box_id;
            this.start_at = start_at;
            this.end_at = end_at;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new Recipe(reader);
                // Dictionary.Add throws ArgumentException on a repeated recipe_id, so each id must
                // appear only once per stream.
                cache.Add(record.recipe_id, record);
            }
        }

        private static Dictionary<int, Recipe> cache = new Dictionary<int, Recipe>();

        /// <summary>
        /// TryGetValue leaves the out variable null on a miss, so an unknown recipe_id returns
        /// null.
        /// </summary>
        public static Recipe Get(int recipe_id)
        {
            cache.TryGetValue(recipe_id, out var recipe);
            return recipe;
        }

        public int recipe_id { get; private set; }
        public string name { get; private set; }
        public string description { get; private set; }
        public int need_coin { get; private set; }
        public int resource_type { get; private set; }
        public int resource_id { get; private set; }
        public int resource_value_id { get; private set; }
        public int amount_box_id { get; private set; }
        public string start_at { get; private set; }
        public string end_at { get; private set; }

    }
}
