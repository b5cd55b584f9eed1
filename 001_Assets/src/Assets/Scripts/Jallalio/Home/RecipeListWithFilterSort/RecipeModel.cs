/*
 * Holds a recipe master row and the time it was obtained, and parses the recipe's start and end
 * strings into dates once, at construction.
 */
using Jallalio.Master;
using System;
using UnityEngine;

namespace Jallalio.Model
{
    public class RecipeModel
    {
        public RecipeModel(Recipe recipe, int obtainedTime) {
            this.Recipe = recipe;
            this.ObtainedTime = obtainedTime;

            // A string that TryParse cannot read leaves the date as DateTime.MinValue instead of
            // throwing.
            DateTime.TryParse(recipe.start_at, out start_date);
            DateTime.TryParse(recipe.end_at, out end_date);
        }

        public Recipe Recipe { get; private set; }
        public int RecipeID { get { return Recipe.recipe_id; } }
        public int ObtainedTime { get; private set; }

        private readonly DateTime start_date;
        private readonly DateTime end_date;

        public DateTime StartDate { get { return start_date; } }
        public DateTime EndDate { get { return end_date; } }
    }
}
