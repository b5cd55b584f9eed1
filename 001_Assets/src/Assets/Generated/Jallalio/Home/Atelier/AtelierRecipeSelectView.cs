/*
 * Shows the atelier's recipe list for either weapons or items and reports which recipe row was
 * clicked. SetView hides every row it has ever created, then reuses or creates one row per
 * displayed recipe, keyed by recipe ID, and fills in its coin cost after the campaign discount.
 * The two reactive row collections are shared by SetView, the GetOrCreate helpers and the click
 * streams built in Awake, so adding a row rewires the matching click stream. Filter and sort
 * clicks are passed straight through from the filter/sort UI.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UniRx;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home;
using Jallalio.Quest;
using Jallalio.Home.Campaign;
namespace Jallalio.Home.Atelier
{
    public class AtelierRecipeSelectView : ViewBase
    {
        [SerializeField]
        private FilterSortContentUI filterSortContent;
        [SerializeField]
        private ScrollRect scrollview;
        [SerializeField]
        private ContentSizeFitter fitter;
        [SerializeField]
        private RectTransform contentParent;
        [SerializeField]
        private GameObject noData;
        /// <summary>
        /// Rows are only ever added here, never removed; hidden rows stay in the collection so they
        /// can be reused by recipe ID.
        /// </summary>
        private ReactiveCollection<RecipeWeaponContentUI> weaponContents = new ReactiveCollection<RecipeWeaponContentUI>();
        private ReactiveCollection<RecipeItemContentUI> itemContents = new ReactiveCollection<RecipeItemContentUI>();
        public IObservable<UniRx.Unit> OnClickFilter => this.filterSortContent.OnClickFilter;

        public IObservable<UniRx.Unit> OnClickSort => this.filterSortContent.OnClickSort;

        public IObservable<UniRx.Unit> OnClickSortOrder => this.filterSortContent.OnClickSortOrder;

        public FilterSortContentUI FilterSortContent => this.filterSortContent;

        public IObservable<int> OnClickWeaponRecipe { get; private set; }

        public IObservable<int> OnClickItemRecipe { get; private set; }

        private void Awake()
        {
            // ObserveCountChanged(true) emits the current count at once and again after each count
            // change, and each emission rebuilds a merge over the current rows' OnClick streams.
            // Switch drops the previous merge, and Publish().RefCount() shares one such chain
            // among all subscribers.
            this.OnClickItemRecipe =
              (from _ in itemContents.ObserveCountChanged(true)
                select Observable.Merge(from icon in itemContents
                                        select icon.OnClick)).Switch().Publish().RefCount();
            this.OnClickWeaponRecipe =
              (from _ in weaponContents.ObserveCountChanged(true)
                select Observable.Merge(from icon in weaponContents
                                        select icon.OnClick)).Switch().Publish().RefCount();
        }

        public void SetView(AtelierTopModel model)
        {
            // スクロールビューのContentSizeFitterが重いらしいので、OFFにして更新負荷を削減
            fitter.enabled = false;

            // Every existing row is hidden first, so rows for recipes no longer displayed stay
            // hidden; the loop below shows only the current targets again.
            if(!itemContents.IsNullOrNotAny()) itemContents.ForEach(content => content.gameObject.SetActive(false));
            if(!weaponContents.IsNullOrNotAny()) weaponContents.ForEach(content => content.gameObject.SetActive(false));

            if (model.ResourceType.Value == ResourceType.Weapon)
            {
                // The filter button is made non-interactive in weapon mode and interactive in item
                // mode.
                this.filterSortContent.SetFilterInteractable(false);

                var targets = model.DisplayWeapons();
                this.noData.SetActive(targets.IsNullOrNotAny());

                targets.ForEach(recipe =>
                {
                    var content = GetOrCreateWeapon(recipe.RecipeID);
                    content.gameObject.SetActive(true);
                    content.SetView(recipe.RecipeID, recipe.Weapon, recipe.WeaponNormalSkill);
                    content.SetEndDate(recipe.EndDate);
                    // Moving each shown row to the end of its parent makes the on-screen order
                    // follow the order of targets, even for reused rows.
                    content.transform.SetAsLastSibling();
                    // The discount is floored before it is subtracted, so the shown cost rounds
                    // up. For example, need_coin 999 at CampaignRate 0.15 gives 999 -
                    // floor(149.85) = 850. With no campaign the rate is 0 and the full cost is
                    // shown.
                    var targetcoin = recipe.Recipe.need_coin - Mathf.FloorToInt(recipe.Recipe.need_coin * model.CampaignRate);
                    content.SetCoin(targetcoin);
                });
            }
            else if (model.ResourceType.Value == ResourceType.Item)
            {
                this.filterSortContent.SetFilterInteractable(true);

                var targets = model.DisplayItems();
                this.noData.SetActive(targets.IsNullOrNotAny());

                targets.ForEach(recipe =>
                {
                    var content = GetOrCreateItem(recipe.RecipeID);
                    content.gameObject.SetActive(true);
                    content.SetView(recipe.RecipeID, recipe.Item);
                    content.SetEndDate(recipe.EndDate);
                    content.transform.SetAsLastSibling();
                    var targetcoin = recipe.Recipe.need_coin - Mathf.FloorToInt(recipe.Recipe.need_coin * model.CampaignRate);
                    content.SetCoin(targetcoin);
                });
            }

            // Scroll back to the top after every refresh.
            this.scrollview.verticalNormalizedPosition = 1;

            // ContentSizeFitterをONに。フレーム待ってからじゃないとバグる
            Observable
              .TimerFrame(1, FrameCountType.Update)
              .Subscribe(_ => fitter.enabled = true)
              .AddTo(gameObject);
        }

        /// <summary>
        /// Returns the row already holding recipeID, found by linear search, or else creates a new
        /// row under contentParent. Adding a new row changes the collection count, which rewires
        /// OnClickWeaponRecipe.
        /// </summary>
        private RecipeWeaponContentUI GetOrCreateWeapon(int recipeID)
        {
            if (!weaponContents.IsNullOrNotAny())
            {
                var content = weaponContents.Where(c => c.RecipeID == recipeID).FirstOrDefault();
                if (content != null)
                    return content;
            }
            var newContent = RecipeWeaponContentUI.Create(contentParent);
            weaponContents.Add(newContent);
            return newContent;
        }

        /// <summary>
        /// Same lookup for item rows; a newly created row rewires OnClickItemRecipe.
        /// </summary>
        private RecipeItemContentUI GetOrCreateItem(int recipeID)
        {
            if (!itemContents.IsNullOrNotAny())
            {
                var content = itemContents.Where(c => c.RecipeID == recipeID).FirstOrDefault();
                if (content != null)
                    return content;
            }
            var newContent = RecipeItemContentUI.Create(contentParent);
            itemContents.Add(newContent);
            return newContent;
        }

        private void OnDestroy()
        {
            if (this.weaponContents != null)
                this.weaponContents.Dispose();
            if (this.itemContents != null)
                this.itemContents.Dispose();
        }
    }
}
