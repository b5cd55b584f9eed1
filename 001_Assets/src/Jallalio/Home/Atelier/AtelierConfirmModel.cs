/*
 * Gathers what a crafting confirmation needs for one recipe: the materials it requires, paired
 * with the player's owned amounts; the gold cost after any active discount campaign; and, for
 * resource type 2, a weapon and its normal attack, or, for type 1, an item. The recipe id sits in
 * a reactive property, and its subscription recomputes all of these whenever the id changes.
 * Update forces that recomputation even for the same id, and Dispose releases the property and the
 * subscription.
 */
using System;
using System.Linq;
using UniRx;
using Jallalio.Home.Campaign;
using Jallalio.Master;
using Jallalio.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Home.Atelier
{
    public class AtelierConfirmModel : IDisposable
    {
        private IntReactiveProperty recipeID;
        private IDisposable disposable;
        public IEnumerable<AtelierMaterialDTO> Materials = Enumerable.Empty<AtelierMaterialDTO>();

        public AtelierConfirmModel(int recipe_id)
        {
            recipeID = new IntReactiveProperty(recipe_id);
            // UniRx pushes a reactive property's current value on subscribe, so every field is
            // filled before the constructor returns.
            disposable = recipeID.Subscribe(id =>
            {
                // Select is lazy, so owned amounts are read from LocalUser each time Materials is
                // enumerated, not when the recipe changes.
                Materials = Jallalio.Master.RecipeMaterial.Get(id).Values.Select(mat =>
                 {
                     // Owned amount is 0 when the player has no entry for that material.
                     int m = 0;
                     if (LocalUser.Instance.ItemRecipeMaterial.ContainsKey(mat.material_item_id))
                     {
                         m = LocalUser.Instance.ItemRecipeMaterial[mat.material_item_id].amount;
                     }
                     return new AtelierMaterialDTO(mat.material_item_id, mat.material_item_amount, (int)m);
                 });

                var r = Jallalio.Master.Recipe.Get(id);
                ResourceType = r.resource_type;
                ResourceID = r.resource_id;
                // The base cost is reset here on each recompute, so a discount is never applied
                // twice.
                NeedGold = r.need_coin;                
                if (ResourceType == 2)
                {
                    CampaignModel campaign_2 = CampaignManager.Instance.FindCampaignByType(CampaignType.CreateWeaponGoldOff);
                    if (campaign_2 != null)
                    {
                        // The discount is the floor of the percentage: need_coin 999 with
                        // effect_value 15 removes floor(149.85) = 149, leaving 850.
                        NeedGold -= Mathf.FloorToInt(NeedGold * (campaign_2.campaignDetailMaster.effect_value / 100.0f));
                    }
                    // Set only in this branch; recipes of other types leave Weapon and
                    // WeaponNormalAttack as they were.
                    Weapon = Jallalio.Master.Weapon.Get(ResourceID);
                    WeaponNormalAttack = Jallalio.Master.Skill.Get(Weapon.normal_attack_id);
                }
                else if (ResourceType == 1)
                {
                    CampaignModel campaign_1 = CampaignManager.Instance.FindCampaignByType(CampaignType.CreateItemGoldOff);
                    if (campaign_1 != null)
                    {
                        NeedGold -= Mathf.FloorToInt(NeedGold * (campaign_1.campaignDetailMaster.effect_value / 100.0f));
                    }
                    // Item is set only for type 1 and otherwise keeps its earlier value.
                    Item = Jallalio.Master.Item.Get(ResourceID);
                }
            });
        }

        public int RecipeID
        {
            get { return recipeID.Value; }
        }

        public RecipeModel Recipe
        {
            // Looked up from LocalUser on every access rather than cached.
            get { return LocalUser.Instance.FindRecipe(RecipeID); }
        }

        public int ResourceType
        {
            get;
            private set;
        }

        public int ResourceID
        {
            get;
            private set;
        }

        public int NeedGold
        {
            get;
            private set;
        }

        public int PossessionGold
        {
            get { return LocalUser.Instance.Gold.Value; }
        }

        public Master.Weapon Weapon
        {
            get;
            private set;
        }

        public Master.Skill WeaponNormalAttack
        {
            get;
            private set;
        }

        public Master.Item Item
        {
            get;
            private set;
        }

        /// <summary>
        /// Static, so the value is shared by all instances; it changes only through
        /// UpdateBoostItemID.
        /// </summary>
        static public int BoostItemID
        {
            get;
            private set;
        }

        static public void UpdateBoostItemID(int id)
        {
            BoostItemID = id;
        }

        public void Update(int recipe_id)
        {
            // Forcing notification reruns the subscription even when the id is unchanged, so the
            // cost is recalculated against the campaigns active now.
            recipeID.SetValueAndForceNotify(recipe_id);
        }

        public void Dispose()
        {
            recipeID.DisposeSafe();
            disposable.DisposeSafe();
        }
    }
}
