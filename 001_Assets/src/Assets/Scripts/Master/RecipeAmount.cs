/*
 * Maps amount_box_id to an amount, read as pairs of Int32 values from a binary stream after an
 * Int32 count.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class RecipeAmount
    {
        public RecipeAmount(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public RecipeAmount(int amount_box_id, int amount)
        {
            this.amount_box_id = amount_box_id;
            this.amount = amount;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Cleared first so a reload replaces old rows.
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new RecipeAmount(reader);
                cache.AddSafe(record.amount_box_id, record);
            }
        }

        private static Dictionary<int, RecipeAmount> cache = new Dictionary<int, RecipeAmount>();

        /// <summary>
        /// Despite the parameter name, the argument is matched against amount_box_id, the key the
        /// cache is filled with; a miss returns null.
        /// </summary>
        public static RecipeAmount Get(int recipe_id)
        {
            cache.TryGetValue(recipe_id, out var recipe_amount);
            return recipe_amount;
        }
        public int amount_box_id { get; private set; }
        public int amount { get; private set; }

    }
}
