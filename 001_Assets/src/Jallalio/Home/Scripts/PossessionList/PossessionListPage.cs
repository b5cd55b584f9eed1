/*
 * Runs the owned-items page, building its model and view on the first open and reusing them
 * afterwards. A tab click writes the category into the model. The model's category stream then
 * highlights that tab in the view and asks the matching list presenter to refresh. Each of the
 * five categories has its own presenter, created the first time its category is shown and bound to
 * the matching sub-view of the page view. Dispose releases the subscriptions and the model.
 */
using System;
using System.Collections.Generic;
using Jallalio.Home.PossessionList.UI;
using UniRx;

namespace Jallalio.Home.PossessionList
{
    /// <summary>
    /// 所持物一覧ページ
    /// </summary>
    public class PossessionListPage : PageBase, IDisposable
    {
        #region Fields...
        /// <summary>
        /// Created on the first open and refreshed through Update on each later one.
        /// </summary>
        PossessionListModel model;
        PossessionListView view;
        private ItemListPresenter missionItemListPresenter;
        private WeaponListPresenterAll weaponListPresenter;
        private ItemListPresenter materialItemListPresenter;
        private RecipeListPresenter recipeListPresenter;
        private ItemListPresenter otherItemListPresenter;
        /// <summary>
        /// Holds both subscriptions made in Initialize; set to null once disposed.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
        #endregion

        #region Methods...
        #region Public...
        public override PageType PageType { get { return PageType.PossessionList; } }

        /// <summary>
        /// The model must exist before UpdateView, because the first UpdateView runs Initialize,
        /// which subscribes to the model's category. CategoryReset also runs before the view is
        /// handed the model and shown.
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_item_list"));
            
            UpdateModel();
            model.CategoryReset();
            UpdateView();
        }

        /// <summary>
        /// The base close runs first, then the view is hidden; the view and presenters stay alive
        /// for the next Open.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
        }
        #endregion

        #region Private...
        /// <summary>
        /// Runs once, right after the view is created, and needs both view and model. A click only
        /// writes the model, and the model's category changes drive the tab highlight and the list
        /// refresh, so lists never switch straight from a click. A category outside the five cases
        /// only updates the tabs.
        /// </summary>
        private void Initialize()
        {
            view.OnClickTab.Subscribe(categoryType => { model.CurrentCategory.Value = categoryType; }).AddTo(disposable);

            // カテゴリをセットに反映
            model.CurrentCategory.Subscribe(categoryType =>
            {
                view.UpdateTab(categoryType);
                switch(categoryType)
                {
                    case CategoryType.Mission:
                        ShowMissionList();
                        break;
                    
                    case CategoryType.Equipment:
                        ShowWeaponList();
                        break;
                    
                    case CategoryType.Material:
                        ShowMaterialList();
                        break;

                    case CategoryType.Recipe:
                        ShowRecipeList();
                        break;
                    
                    case CategoryType.Other:
                        ShowOtherList();
                        break;
                }
            }).AddTo(disposable);
        }

        private void UpdateModel()
        {
            if (model == null)
            {
                model = new PossessionListModel();
            }
            else
            {
                model.Update();
            }
        }

        /// <summary>
        /// Creates the view only once, so Initialize and its subscriptions also happen once. Every
        /// call then passes the model to the view and shows it.
        /// </summary>
        private void UpdateView()
        {
            if (view == null)
            {
                view = PossessionListView.Create();
                
                // ボタンなどを初期化
                Initialize();
            }

            view.SetView(model);
            view.Show();
        }
        
        /// <summary>
        /// ミッションリストを表示
        /// </summary>
        private void ShowMissionList()
        {
            // A reused presenter reloads its quest items before UpdateView. A new one loads them,
            // is bound to the mission sub-view and is initialized, in that order, before its first
            // UpdateView.
            if (missionItemListPresenter != null)
                missionItemListPresenter.UpdateModel(ItemListMode.Quest);
            
            if (missionItemListPresenter == null)
            {
                missionItemListPresenter = new ItemListPresenter();
                missionItemListPresenter.UpdateModel(ItemListMode.Quest);
                missionItemListPresenter.SetView(view.MissionListView);
                missionItemListPresenter.Initialize();
            }

            missionItemListPresenter.UpdateView();
        }
        
        /// <summary>
        /// 装備品リストを表示
        /// </summary>
        private void ShowWeaponList()
        {
            // Same pattern as the mission list, with the weapon presenter bound to the weapon
            // sub-view; its UpdateModel takes no mode.
            if (weaponListPresenter != null)
                weaponListPresenter.UpdateModel();
            
            if (weaponListPresenter == null)
            {
                weaponListPresenter = new WeaponListPresenterAll();
                weaponListPresenter.UpdateModel();
                weaponListPresenter.SetView(view.WeaponListView);
                weaponListPresenter.Initialize();
            }

            weaponListPresenter.UpdateView();
        }
        
        /// <summary>
        /// 素材リストを表示
        /// </summary>
        private void ShowMaterialList()
        {
            // Same pattern as the mission list, loading items in Material mode into the material
            // sub-view.
            if (materialItemListPresenter != null)
                materialItemListPresenter.UpdateModel(ItemListMode.Material);
            
            if (materialItemListPresenter == null)
            {
                materialItemListPresenter = new ItemListPresenter();
                materialItemListPresenter.UpdateModel(ItemListMode.Material);
                materialItemListPresenter.SetView(view.MaterialListView);
                materialItemListPresenter.Initialize();
            }

            materialItemListPresenter.UpdateView();
        }
        
        /// <summary>
        /// レシピリストを表示
        /// </summary>
        private void ShowRecipeList()
        {
            // Same pattern, with the recipe presenter bound to the recipe sub-view.
            if (recipeListPresenter != null)
                recipeListPresenter.UpdateModel();
            
            if (recipeListPresenter == null)
            {
                recipeListPresenter = new RecipeListPresenter();
                recipeListPresenter.UpdateModel();
                recipeListPresenter.SetView(view.RecipeListView);
                recipeListPresenter.Initialize();
            }

            recipeListPresenter.UpdateView();
        }
        
        /// <summary>
        /// その他リストを表示
        /// </summary>
        private void ShowOtherList()
        {
            // Same pattern, loading items in Other mode into the other sub-view.
            if (otherItemListPresenter != null)
                otherItemListPresenter.UpdateModel(ItemListMode.Other);
            
            if (otherItemListPresenter == null)
            {
                otherItemListPresenter = new ItemListPresenter();
                otherItemListPresenter.UpdateModel(ItemListMode.Other);
                otherItemListPresenter.SetView(view.OtherListView);
                otherItemListPresenter.Initialize();
            }

            otherItemListPresenter.UpdateView();
        }
        #endregion
        #endregion
        
        #region IDisposable...
        /// <summary>
        /// The null checks let a second call skip what was already released. Once model is null,
        /// the next UpdateModel builds a new model.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

            if (model != null)
                model.Dispose();
            model = null;
        }
        #endregion
    }
}
