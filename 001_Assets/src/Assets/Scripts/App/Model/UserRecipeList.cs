/*
 * Builds the user's owned recipes from server rows, sorting each one into an item-recipe list or a
 * weapon-recipe list according to the resource type of its master recipe. The constructor and
 * Update both pass rows through AddList. Update first drops rows whose recipe ID is already held,
 * so repeated syncs only append new recipes. Every lookup searches the item list before the weapon
 * list, and FindRecipe also rejects recipes that are outside their start/end term.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Jallalio.Master;

namespace Jallalio.Model
{
    public class UserRecipeList
    {
        public UserRecipeList(IEnumerable<TUserRecipe> t_user_recipe_list)
        {
            ItemRecipeList = new List<RecipeItem>();
            WeaponRecipeList = new List<RecipeWeapon>();
            AddList(t_user_recipe_list);
        }

        public List<RecipeItem> ItemRecipeList { get; private set; }
        public List<RecipeWeapon> WeaponRecipeList { get; private set; }
        public IEnumerable<RecipeModel> AllRecipeList
        {
            get
            {
                // Enumerates item recipes first and weapon recipes after them, matching the search
                // order of the Find methods.
                return ItemRecipeList.ConcatSafe<RecipeModel>(WeaponRecipeList);
            }
        }

        /// <summary>
        /// Takes the first item recipe with this ID that is in term, otherwise the first such
        /// weapon recipe. An out-of-term item match does not end the search, so a weapon recipe
        /// with the same ID can still be returned. Gives null when neither list has an in-term
        /// match.
        /// </summary>
        public RecipeModel FindRecipe(int recipe_id)
        {
            RecipeModel recipe = ItemRecipeList.Find(r => r.RecipeID == recipe_id);
            if (recipe != null && InTerm(recipe)) return recipe;
            recipe = WeaponRecipeList.Find(r => r.RecipeID == recipe_id);
            if (recipe != null && InTerm(recipe)) return recipe;
            return null;
        }
        /// <summary>
        /// Uses the same item-then-weapon order as FindRecipe but skips the term check; gives null
        /// only when the ID is in neither list.
        /// </summary>
        public RecipeModel FindRecipeIgnoreTerm(int recipe_id)
        {
            RecipeModel recipe = ItemRecipeList.Find(r => r.RecipeID == recipe_id);
            if (recipe != null) return recipe;
            recipe = WeaponRecipeList.Find(r => r.RecipeID == recipe_id);
            if (recipe != null) return recipe;
            return null;
        }

        /// <summary>
        /// Ignores the term, so an expired recipe still counts as held.
        /// </summary>
        public bool IsHaveRecipe(int recipeId) 
        {
            return ItemRecipeList.Any(r => r.RecipeID == recipeId)
                   || WeaponRecipeList.Any(r => r.RecipeID == recipeId);
        }

        public static bool InTerm(RecipeModel item)
        {
            return item.StartDate.IsInTerm(item.EndDate);
        }

        public void Update(IEnumerable<TUserRecipe> t_user_recipe_list)
        {
            // existIDs is a lazy query over the live lists, so each Contains check also sees
            // recipes that AddList has already appended during this call.
            var existIDs = ItemRecipeList.Select(item => item.RecipeID).Concat(WeaponRecipeList.Select(weapon => weapon.RecipeID));
            var addList = t_user_recipe_list.Where(recipe => !existIDs.Contains(recipe.RecipeId));
            if (!addList.IsNullOrNotAny())
            {
                AddList(addList);
            }
        }

        private void AddList(IEnumerable<TUserRecipe> t_user_recipe_list)
        {
            t_user_recipe_list.ForEach(t_user_recipe =>
            {
                var recipe = Recipe.Get(t_user_recipe.RecipeId);
                // Resource types other than Weapon and Item match no case, so those recipes are
                // not stored and none of the lookups can find them.
                switch ((ResourceType)recipe.resource_type)
                {
                    case ResourceType.Weapon:
                        var weapon = Weapon.Get(recipe.resource_id);
                        WeaponRecipeList.Add(new RecipeWeapon(recipe, weapon, t_user_recipe.ObtainedTime));
                        break;
                    case ResourceType.Item:
                        var item = Item.Get(recipe.resource_id);
                        // The ItemQuest entry is looked up by the item's ID and kept with the item
                        // recipe.
                        var item_quest = ItemQuest.Get(item.item_id);
                        ItemRecipeList.Add(new RecipeItem(recipe, item, item_quest, t_user_recipe.ObtainedTime));
                        break;
                }
            });
        }
    }
}
