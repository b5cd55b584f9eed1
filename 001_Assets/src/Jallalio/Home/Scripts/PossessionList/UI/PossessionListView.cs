/*
 * Serves as the owned-items screen, holding the five category tabs and the five list sub-views
 * assigned in the inspector. It exposes the sub-views so the page can bind presenters to them and
 * turns tab clicks into one stream of categories. Awake maps each category to its tab, and
 * UpdateTab uses that map to highlight the chosen tab and hide every list that does not belong to
 * it. The chosen list is not shown here; the page refreshes its presenter right after.
 */
using System;
using System.Collections.Generic;
using Jallalio.Home.Achievement.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.PossessionList.UI
{
    /// <summary>
    /// 所持物一覧画面
    /// </summary>
    public class PossessionListView : ViewBase
    {
        #region Fields...
        /// <summary>
        /// Parent object toggled by SetActive.
        /// </summary>
        [SerializeField]
        GameObject root = null;
        [SerializeField]
        CategoryTab tabMission = null;
        [SerializeField]
        CategoryTab tabEquipment = null;
        [SerializeField]
        CategoryTab tabMaterial = null;
        [SerializeField]
        CategoryTab tabRecipe = null;
        [SerializeField]
        CategoryTab tabOther = null;
        [SerializeField]
        private ItemListView missionListView;
        [SerializeField]
        private WeaponListView weaponListView;
        [SerializeField]
        private ItemListView materialListView;
        [SerializeField]
        private RecipeListView recipeListView;
        [SerializeField]
        private ItemListView otherListView;
        
        /// <summary>
        /// Filled in Awake; UpdateTab reads it, so it must not be called before Awake.
        /// </summary>
        Dictionary<CategoryType, CategoryTab> tabDic;
        #endregion

        #region Methods...
        #region Public...
        /// <summary>
        /// Builds the page from the prefab at this resource path through UICreator.
        /// </summary>
        public static PossessionListView Create()
        {
            const string path = "Prefabs/UI/Common/PossessionListView";
            var view = UICreator.CreatePage<PossessionListView>(path);
            
            return view;
        }

        /// <summary>
        /// ミッションリスト表示
        /// </summary>
        public ItemListView MissionListView => missionListView;

        /// <summary>
        /// 装備品リスト表示
        /// </summary>
        public WeaponListView WeaponListView => weaponListView;

        /// <summary>
        /// 素材リスト表示
        /// </summary>
        public ItemListView MaterialListView => materialListView;

        /// <summary>
        /// レシピリスト表示
        /// </summary>
        public RecipeListView RecipeListView => recipeListView;

        /// <summary>
        /// その他リスト表示
        /// </summary>
        public ItemListView OtherListView => otherListView;

        /// <summary>
        /// カテゴリタブのボタンが押された場合
        /// </summary>
        public IObservable<CategoryType> OnClickTab
        {
            // Maps each tab's click to its category and merges the five streams, so one subscriber
            // sees every tab. Each get builds a fresh merged stream; the page reads it once, in
            // its Initialize.
            get
            {
                return Observable.Merge(
                    tabMission.OnClick.Select(_ => CategoryType.Mission),
                    tabEquipment.OnClick.Select(_ => CategoryType.Equipment),
                    tabMaterial.OnClick.Select(_ => CategoryType.Material),
                    tabRecipe.OnClick.Select(_ => CategoryType.Recipe),
                    tabOther.OnClick.Select(_ => CategoryType.Other)
                );
            }
        }

        void Awake()
        {
            tabDic = new Dictionary<CategoryType, CategoryTab>
            {
                {CategoryType.Mission, tabMission},
                {CategoryType.Equipment, tabEquipment},
                {CategoryType.Material, tabMaterial},
                {CategoryType.Recipe, tabRecipe},
                {CategoryType.Other, tabOther},
            };
        }

        public void SetView(PossessionListModel model)
        {
        }
        
        /// <summary>
        /// Toggles only the root object, apart from the view's Show and Hide.
        /// </summary>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// カテゴリータブのアクティブとNonアクティブを設定
        /// </summary>
        /// <param name="categoryType"></param>
        public void UpdateTab(CategoryType categoryType)
        {
            // Each tab is switched on only when its key equals the chosen category, so choosing
            // Recipe turns the Recipe tab on and the other four off.
            tabDic.ForEach(pair => pair.Value.Switch(pair.Key == categoryType));

            // Each case hides the four lists other than the chosen one and leaves the chosen one
            // as it is; a category outside these cases hides none.
            switch (categoryType)
            {
                case CategoryType.Mission:
                    SetMission();
                    break;
                
                case CategoryType.Equipment:
                    SetEquipment();
                    break;

                case CategoryType.Material:
                    SetMaterial();
                    break;
                
                case CategoryType.Recipe:
                    SetRecipe();
                    break;
                
                case CategoryType.Other:
                    SetOther();
                    break;
                
            }
        }
        
        /// <summary>
        /// Hides every list except the mission list; the null-conditional calls skip list views not
        /// assigned in the inspector. The other Set methods follow the same rule for their own
        /// category.
        /// </summary>
        public void SetMission()
        {
            weaponListView?.Hide();
            materialListView?.Hide();
            recipeListView?.Hide();
            otherListView?.Hide();
        }

        public void SetEquipment()
        {
            missionListView?.Hide();
            materialListView?.Hide();
            recipeListView?.Hide();
            otherListView?.Hide();
        }
        
        public void SetMaterial()
        {
            missionListView?.Hide();
            weaponListView?.Hide();
            recipeListView?.Hide();
            otherListView?.Hide();
        }
        
        public void SetRecipe()
        {
            missionListView?.Hide();
            weaponListView?.Hide();
            materialListView?.Hide();
            otherListView?.Hide();
        }
        
        public void SetOther()
        {
            missionListView?.Hide();
            weaponListView?.Hide();
            materialListView?.Hide();
            recipeListView?.Hide();
        }
        #endregion
        #endregion
    }
}
