/*
 * Atelier top screen view that switches between an entrance panel and a recipe selection panel and
 * shows a standing character. Its observables forward the child views' streams, so a presenter can
 * subscribe without reaching into them. SetView applies the model's sort state to the filter bar
 * before rebuilding the recipe list.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Atelier
{
    public class AtelierTopView : ViewBase
    {
        [SerializeField]
        private Transform unitParent = null;

        [SerializeField]
        private AtelierEntranceView entranceView = null;

        [SerializeField]
        private AtelierRecipeSelectView recipeSelectView = null;

        private StandingUnit standingUnit;

        public static AtelierTopView Create()
        {
            var path = $"Prefabs/UI/Facility/{nameof(AtelierTopView)}";
            return Jallalio.UI.UICreator.CreatePage<AtelierTopView>(path);
        }

        public IObservable<WeaponType> OnWeapon
        {
            get { return entranceView.MergedObservable; }
        }

        public IObservable<int> OnWeaponRecipe
        {
            get { return recipeSelectView.OnClickWeaponRecipe; }
        }

        public IObservable<int> OnItemRecipe
        {
            get { return recipeSelectView.OnClickItemRecipe; }
        }

        public IObservable<Unit> OnClickFilter
        {
            get { return recipeSelectView.OnClickFilter; }
        }

        public IObservable<Unit> OnClickSort
        {
            get { return recipeSelectView.OnClickSort; }
        }

        public IObservable<Unit> OnClickSortOrder
        {
            get { return recipeSelectView.OnClickSortOrder; }
        }

        /// <summary>
        /// Hides the entrance before showing the recipe panel so that only one panel is visible,
        /// then fills the list from the model.
        /// </summary>
        public void ToRecipeSelectView(AtelierTopModel model)
        {
            entranceView.Hide();
            recipeSelectView.Show();
            recipeSelectView.SetView(model);
        }

        public void ToEntrance()
        {
            entranceView.Show();
            // Reverses ToRecipeSelectView and leaves the recipe list content as it was.
            recipeSelectView.Hide();
        }

        public void SetView(AtelierTopModel model)
        {
            // The standing unit is created on the first SetView only and kept for later calls. Its
            // lip sync is driven by the shared voice player.
            if (standingUnit == null)
            {
                standingUnit = StandingUnit.Create(unitParent, 311005003, 0f);
                standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer, 0.05f);
            }
            // State系
            recipeSelectView.FilterSortContent.SortOrderSwitch(model.GetCurrentSortOrder() == SortOrder.Ascending);
            recipeSelectView.FilterSortContent.SetSortText(model.GetCurrentSortTypeString);
            // ソートしたViewを作る
            recipeSelectView.SetView(model);
        }
    }
}
