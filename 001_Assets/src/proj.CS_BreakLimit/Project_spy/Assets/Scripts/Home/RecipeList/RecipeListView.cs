/*
 * Renders the recipe list as reusable RecipeIcon objects: SetView hides every icon, then shows and
 * orders one per displayed recipe, creating icons only for ids not seen before. Clicks from all
 * icons are merged into OnClickIcon, and the filter, sort and sort-order buttons are forwarded
 * from the filter-sort content.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;
using Jallalio.UI;
using System.Linq;
using System;


namespace Jallalio.Home
{
    public class RecipeListView : ViewBase
    {
        [SerializeField] FilterSortContentUI filterSortContent;
        [SerializeField] ScrollRect scrollview;
        [SerializeField] ContentSizeFitter fitter;
        [SerializeField] RectTransform contentParent;
        [SerializeField] GameObject noData;

        public ReactiveCollection<RecipeIcon> recipeIcons = new ReactiveCollection<RecipeIcon>();

        public IObservable<Unit> OnClickFilter { get { return filterSortContent.OnClickFilter; } }
        public IObservable<Unit> OnClickSort { get { return filterSortContent.OnClickSort; } }
        public IObservable<Unit> OnClickSortOrder { get { return filterSortContent.OnClickSortOrder; } }

        public FilterSortContentUI FilterSortContent { get { return filterSortContent; } }

        public IObservable<RecipeIcon> OnClickIcon
        {
            get
            {
                // On each count change, and once at subscription, the merge over all current icons
                // is rebuilt and Switch drops the previous merge; Publish().RefCount shares one
                // upstream subscription among observers of the same returned stream.
                return recipeIcons
                    .ObserveCountChanged(true)
                    .Select(_ => recipeIcons.Select(icon => icon.OnClick).Merge())
                    .Switch().Publish().RefCount();
            }
        }

        public void SetView(RecipeListModel model)
        {
            // The fitter stays off while icons are toggled and reordered and is turned back on one
            // Update frame later; the timer subscription is tied to this GameObject's lifetime.
            fitter.enabled = false;

            filterSortContent.SortOrderSwitch(model.ListWithFilterSort.CurrentSortOrder == SortOrder.Ascending);
            filterSortContent.SetSortText(model.GetCurrentSortType.GetString());
            if (!recipeIcons.IsNullOrNotAny())
            {
                recipeIcons.ForEach(content => content.gameObject.SetActive(false));
            }
            var models = model.DisplayModels();
            noData.SetActive(models.IsNullOrNotAny());
            models.ForEach(recipe =>
            {
                var content = GetOrCreate(recipe.RecipeID);
                content.gameObject.SetActive(true);
                content.SetData(recipe.RecipeID);
                // Moving each shown icon to the end makes sibling order follow the order of
                // DisplayModels.
                content.transform.SetAsLastSibling();
            });
            
            Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ => 
            {
                fitter.enabled = true;
            }).AddTo(this.gameObject);
        }

        RecipeIcon GetOrCreate(int recipeID)
        {
            if (!recipeIcons.IsNullOrNotAny())
            {
                // Icons are matched by RecipeID with a linear search and are never destroyed here,
                // only hidden.
                var icon = recipeIcons.Where(content => content.RecipeID == recipeID).FirstOrDefault();
                if (icon != null)
                {
                    return icon;
                }
            }
            var newIcon = RecipeIcon.Create(contentParent);
            recipeIcons.Add(newIcon);
            return newIcon;
        }

        void OnDestroy()
        {
            if(recipeIcons == null) return;
            recipeIcons.Dispose();
        }
    }
}
