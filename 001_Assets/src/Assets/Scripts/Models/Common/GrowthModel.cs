/*
 * Turns growth master rows into arrays of experience sections and keeps one instance per growth
 * type. GetUnitExp and GetCharacterFriendly each look up their own static dictionary by the row's
 * type id. They build and store a model only on the first request, so later rows with the same
 * type id get that first model back. The UserLv constructor skips Calculator, takes each level's
 * exp directly and leaves ValueSections unset.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;


namespace Jallalio.Model
{
    public class GrowthModel
    {
        /// <summary>
        /// Keyed by level_growth_type. Entries are never removed here, so once built, a model stays
        /// cached for the rest of the program.
        /// </summary>
        public static Dictionary<int, GrowthModel> expCache = new Dictionary<int, GrowthModel>();
        public static Dictionary<int, GrowthModel> characterFriendlyCache = new Dictionary<int, GrowthModel>();


        public GrowthModel(UnitGrowth growth)
        {
            int calc_exp_min = growth.exp_min;
            int calc_exp_max = growth.exp_max;
            int exp = growth.exp;
            ValueSections = Calculator.CalcExpSections(calc_exp_min, calc_exp_max, exp);
            TotalValueSections = Calculator.CalcTotalExpSections(calc_exp_min, calc_exp_max, exp);
        }

        public GrowthModel (CharacterFriendlyGrowth growth) 
        {
            int calc_exp_min = growth.exp_min;
            int calc_exp_max = growth.exp_max;
            int exp = growth.exp;
            int max_lv = growth.max_lv;
            ValueSections = Calculator.CalcExpSections(calc_exp_min, calc_exp_max, exp);
            // Unlike the unit constructor, the total sections here also depend on max_lv.
            TotalValueSections = Calculator.CalcTotalExpSectionsSetMaxLv(max_lv, calc_exp_min, calc_exp_max, exp);
        }

        public GrowthModel(Master.UserLv[] userLvAll)
        {
            // Holds one total per UserLv, in array order. ValueSections stays null for models
            // built this way.
            TotalValueSections = userLvAll.Select(userLv => userLv.exp).ToArray();
        }
        
        public static GrowthModel GetUnitExp (UnitGrowth growth) 
        {
            GrowthModel model = null;
            // TryGetValue leaves model null when the key is absent, and that null is what triggers
            // building and caching a new model.
            expCache.TryGetValue (growth.level_growth_type, out model);
            if (model == null) {
                model = new GrowthModel (growth);
                expCache.Add (growth.level_growth_type, model);
            }
            return model;
        }
        public static GrowthModel GetCharacterFriendly (CharacterFriendlyGrowth growth) 
        {
            GrowthModel model = null;
            characterFriendlyCache.TryGetValue (growth.growth_type, out model);
            if (model == null) {
                model = new GrowthModel (growth);
                characterFriendlyCache.Add (growth.growth_type, model);
            }
            return model;
        }

        public int[] ValueSections { get; private set; }
        public int[] TotalValueSections { get; private set; }
    }
}
