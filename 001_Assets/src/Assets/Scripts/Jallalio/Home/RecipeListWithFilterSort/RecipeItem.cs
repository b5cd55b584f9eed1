/*
 * A recipe paired with an Item master and an ItemQuest master, on top of the recipe and obtained
 * time that RecipeModel holds.
 */
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    public class RecipeItem:RecipeModel
    {
        public RecipeItem(Recipe recipe, Item item, ItemQuest quest, int obtainedTime)
            : base(recipe,obtainedTime)
        {
            Item = item;
            ItemQuest = quest;
        }

        public Item Item { get; private set; }

        public ItemQuest ItemQuest { get; private set; }
    }
}
