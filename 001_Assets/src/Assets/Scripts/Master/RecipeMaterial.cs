/*
 * Loads recipe material rows from a binary stream and groups them per recipe_id in a dictionary
 * keyed by material_item_id, so Get returns all materials of one recipe together.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class RecipeMaterial
    {
        public RecipeMaterial(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public RecipeMaterial(int recipe_id, int material_item_id, int material_item_amount)
        {
            this.recipe_id = recipe_id;
            this.material_item_id = material_item_id;
            this.material_item_amount = material_item_amount;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new RecipeMaterial(reader);
                // The recipe_id and material_item_id pair is the key, so one recipe lists each
                // material item under its own entry.
                cache.AddSafe(record.recipe_id, record.material_item_id, record);
            }
        }

        private static Dictionary<int, Dictionary<int, RecipeMaterial>> cache = new Dictionary<int, Dictionary<int, RecipeMaterial>>();

        /// <summary>
        /// Returns the cached inner dictionary, or null when the recipe has no rows.
        /// </summary>
        public static Dictionary<int, RecipeMaterial> Get(int recipe_id)
        {
            cache.TryGetValue(recipe_id, out var recipe_material);
            return recipe_material;
        }
        public int recipe_id { get; private set; }
        public int material_item_id { get; private set; }
        public int material_item_amount { get; private set; }
    }
}
