/*
 * Holds the atelier page's state: which resource type is shown, the weapon and item recipe lists
 * with their filter and sort settings, and the coin discount rate of any active creation campaign.
 * Update and ForceUpdate re-run both filters and recompute the rate for the requested type before
 * they publish the type, so subscribers reacting to the change see fresh lists and rate. Sort
 * calls go to the weapon list when the current type is Weapon and to the item list for any other
 * type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home;
using Jallalio.Quest;
using Jallalio.Home.Campaign;
namespace Jallalio.Home.Atelier
{
    public class AtelierTopModel : IDisposable
    {
        private ReactiveProperty<ResourceType> resourceType;

        /// <summary>
        /// Fraction taken off coin costs, 0 when no matching campaign is found. SetRate overwrites
        /// it on construction and on each update.
        /// </summary>
        public float CampaignRate = 0;

        public AtelierTopModel(ResourceType resourceType)
        {
            this.WeaponRecipeListWithFilterSort = new WeaponRecipeListWithFilterSort();
            this.WeaponRecipeListWithFilterSort.Initialize();

            this.ItemRecipeListWithFilterSort = new ItemRecipeListWithFilterSort();
            this.ItemRecipeListWithFilterSort.Initialize();

            this.UpdateWeaponFilter();
            this.UpdateItemFilter();
            // The reactive type is created last, so ResourceType returns null until construction
            // finishes.
            this.SetRate(resourceType);

            this.resourceType = new ReactiveProperty<ResourceType>(resourceType);
        }

        public IReadOnlyReactiveProperty<ResourceType> ResourceType => this.resourceType;

        public UserRecipeList UserRecipeList => LocalUser.Instance.UserRecipeList;

        public WeaponRecipeListWithFilterSort WeaponRecipeListWithFilterSort { get; private set; }

        public ItemRecipeListWithFilterSort ItemRecipeListWithFilterSort { get; private set; }

        /// <summary>
        /// ReactiveProperty only notifies when its value changes, so passing the current type again
        /// refreshes the lists and rate without telling subscribers.
        /// </summary>
        public void Update(ResourceType resourceType)
        {
            this.UpdateWeaponFilter();
            this.UpdateItemFilter();
            this.SetRate(resourceType);

            this.resourceType.Value = resourceType;
        }

        /// <summary>
        /// Same refresh as Update, but subscribers are notified even when the type is unchanged.
        /// </summary>
        public void ForceUpdate(ResourceType resourceType)
        {
            this.UpdateWeaponFilter();
            this.UpdateItemFilter();
            this.SetRate(resourceType);
            this.resourceType.SetValueAndForceNotify(resourceType);
        }

        /// <summary>
        /// effect_value is read as a percentage, so 20 becomes a CampaignRate of 0.2. The weapon
        /// and item campaigns are looked up separately, and any other type leaves the rate at 0.
        /// </summary>
        private void SetRate(ResourceType resourceType)
        {
            this.CampaignRate = 0.0f;
            if (resourceType == Jallalio.ResourceType.Weapon)
            {
                var campaign = CampaignManager.Instance.FindCampaignByType(CampaignType.CreateWeaponGoldOff);
                if (campaign != null)
                    this.CampaignRate = (float)(campaign.campaignDetailMaster.effect_value / 100f);
            }
            else if (resourceType == Jallalio.ResourceType.Item)
            {
                var campaign = CampaignManager.Instance.FindCampaignByType(CampaignType.CreateItemGoldOff);
                if (campaign != null)
                    this.CampaignRate = (float)(campaign.campaignDetailMaster.effect_value / 100f);
            }
        }

        public void UpdateItemFilter()
        {
            this.ItemRecipeListWithFilterSort.UpdateFilter();
        }

        public void UpdateWeaponFilter()
        {
            this.WeaponRecipeListWithFilterSort.UpdateFilter();
        }

        public void SwitchSortOrder()
        {
            if (this.resourceType.Value == Jallalio.ResourceType.Weapon)
            {
                this.WeaponRecipeListWithFilterSort.SwitchSortOrder();
            }
            else
            {
                this.ItemRecipeListWithFilterSort.SwitchSortOrder();
            }
        }

        /// <summary>
        /// Keeps only the filtered and sorted models for which StartDate.IsInTerm(EndDate) holds.
        /// The query is deferred and is evaluated again on each enumeration.
        /// </summary>
        public IEnumerable<RecipeWeapon> DisplayWeapons()
        {
            return this.WeaponRecipeListWithFilterSort.DisplayModels().Where(model => model.StartDate.IsInTerm(model.EndDate));
        }

        public IEnumerable<RecipeItem> DisplayItems()
        {
            return this.ItemRecipeListWithFilterSort.DisplayModels().Where(model => model.StartDate.IsInTerm(model.EndDate));
        }

        public SortOrder GetCurrentSortOrder()
        {
            if (this.resourceType.Value == Jallalio.ResourceType.Weapon)
            {
                return this.WeaponRecipeListWithFilterSort.CurrentSortOrder;
            }
            else
            {
                return this.ItemRecipeListWithFilterSort.CurrentSortOrder;
            }
        }

        public string GetCurrentSortTypeString
        {
            get
            {
                if (this.resourceType.Value == Jallalio.ResourceType.Weapon)
                {
                    return this.WeaponRecipeListWithFilterSort.GetCurrentSortType.GetString();
                }
                else
                {
                    return this.ItemRecipeListWithFilterSort.GetCurrentSortType.GetString();
                }
            }
        }
        IDisposable disposable;

        public void Dispose()
        {
            if (this.resourceType != null)
                this.resourceType.Dispose();
            if (this.disposable != null)
                this.disposable.Dispose();
        }
    }
}
