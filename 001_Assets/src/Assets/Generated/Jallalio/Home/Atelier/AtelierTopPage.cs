/*
 * Runs the atelier page. Prepare reads the requested resource type, refreshes or builds the model,
 * creates and wires the view on first use, and returns an observable that emits once the voice,
 * the background and a standing character asset have loaded. Open then draws the view and plays a
 * random voice line, and Close hides the view and stops that voice. View events lead either to
 * filter and sort popups, which are created once and reused, or to the confirm page for a chosen
 * recipe. Changes to the model's resource type switch the view between the weapon entrance and the
 * recipe list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using Jallalio.Model;
using Jallalio.Quest;
using Jallalio.UI;
using Jallalio.Home;
using Jallalio.Home.Atelier;
namespace Jallalio.Home.Atelier
{
    public class AtelierTopPage : PageBase, IDisposable
    {
        /// <summary>
        /// Holds every subscription made in Initialize; they are released in Dispose.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        public const string DATA_KEY_RESOURCE_TYPE = "resource_type";
        public const string DATA_KEY_FORCE_UPDATE = "force_update";

        public override PageType PageType => PageType.AtelierTop;

        public override BGMType BGMType => BGMType.Base;

        private AtelierTopView view;
        private AtelierTopModel model;

        private FilterPopup weaponFilterPopup;
        private SortPopup weaponSortPopup;
        private FilterPopup itemFilterPopup;
        private SortPopup itemSortPopup;

        /// <summary>
        /// Playback handle of the voice started in Open, or null before any voice has been played.
        /// </summary>
        CriAtomExPlayback? voice = null;

        public override IObservable<UniRx.Unit> Prepare(Dictionary<string, object> data)
        {
            var newResourceType = ResourceType.Weapon;

            // A missing key or a value of another type is logged, and the page falls back to
            // Weapon.
            try { newResourceType = (ResourceType)data[DATA_KEY_RESOURCE_TYPE]; }
            catch(Exception ex) { Debug.LogError("error : " + ex.Message); }

            // Without the flag the model is force-updated, so subscribers to the resource type are
            // notified even if the type did not change.
            var isForceUpdate = true;

            if(data.ContainsKey(DATA_KEY_FORCE_UPDATE))
                isForceUpdate = (bool)data[DATA_KEY_FORCE_UPDATE];

            var key = newResourceType == ResourceType.Weapon ? "recipe_weapon_title" : "recipe_item_title";
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord(key));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.AtelierTopPage, true);

            // The model is updated before the view is created because Initialize subscribes to the
            // model's resource type.
            this.UpdateModel(newResourceType, isForceUpdate);

            // The view is created and wired only on the first Prepare; later calls reuse it and
            // its subscriptions.
            if (this.view == null)
            {
                this.view = AtelierTopView.Create();
                this.view.Hide();
                this.Initialize();
            }

            // 背景ロード
            BackgroundManager.Instance.InCover();
            // Types other than Weapon and Item load no background and use an observable that emits
            // at once.
            var bgObservable = Observable.ReturnUnit();
            if (newResourceType == ResourceType.Weapon)
            {
                bgObservable = BackgroundManager.Instance.LoadBG(BGType.AtelierWeapon);
            }
            else if (newResourceType == ResourceType.Item)
            {
                bgObservable = BackgroundManager.Instance.LoadBG(BGType.AtelierItem);
            }
            var assets = new[] { StandingUnit.GetAssetPath(311005003) };
            var standing_load = ResourceLoader.LoadAssetBundles(assets, view.gameObject).AsSingleUnitObservable();
            // Zip waits until each of the three loads has emitted one value, then emits a single
            // Unit.
            return Observable
              .Zip(DownloadVoice(), bgObservable, standing_load)
              .Select(_ => UniRx.Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            this.UpdateView();
            this.PlayVoice();
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            this.view.Hide();

            if(voice != null) voice.Value.Stop();
        }

        /// <summary>
        /// Stores the current type with force_update set to false. A return through the back stack
        /// then refreshes the model without notifying subscribers when the type is unchanged, so
        /// the view is not sent back to the entrance.
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_RESOURCE_TYPE, this.model.ResourceType.Value);
            data.Add(DATA_KEY_FORCE_UPDATE, false);

            BackManager.Register(this.PageType, data);
        }

        private void Initialize()
        {
            // Picking a weapon type replaces the weapon type filter with that single type and
            // refilters. It then registers a back action that returns to the entrance and shows
            // the recipe list.
            this.view.OnWeapon.Subscribe(weaponType => {
                this.model.WeaponRecipeListWithFilterSort.WeaponTypeFilter.SelectedIDList.Clear();
                this.model.WeaponRecipeListWithFilterSort.WeaponTypeFilter.SelectedIDList.Add((int)weaponType);
                this.model.UpdateWeaponFilter();
                Action<Dictionary<string, object>> backToEntrance = _ => view.ToEntrance();
                BackManager.Register(backToEntrance, new Dictionary<string, object>());
                this.view.ToRecipeSelectView(this.model);
            }).AddTo(this.disposable);

            this.view.OnWeaponRecipe.Subscribe(recipeID => {
                this.ToConfirm(recipeID);
            }).AddTo(this.disposable);

            this.view.OnItemRecipe.Subscribe(recipeID => {
                this.ToConfirm(recipeID);
            }).AddTo(this.disposable);

            this.view.OnClickFilter.Subscribe(_ => {
                this.OpenFilterPopup();
            }).AddTo(this.disposable);

            this.view.OnClickSort.Subscribe(_ => {
                this.OpenSortPopup();
            }).AddTo(this.disposable);

            // Flipping the sort order redraws the view at once, without a popup.
            this.view.OnClickSortOrder.Subscribe(_ => {
                this.model.SwitchSortOrder();
                this.UpdateView();
            }).AddTo(this.disposable);

            // ReactiveProperty also emits its current value on subscribe, so this picks the first
            // sub-view as soon as Initialize runs. Weapon opens the entrance, Item goes straight
            // to the recipe list, and other types change nothing.
            this.model.ResourceType.Subscribe(resourceType => {
                switch(resourceType)
                {
                    case ResourceType.Weapon:
                        this.view.ToEntrance();
                        break;
                    case ResourceType.Item:
                        this.view.ToRecipeSelectView(this.model);
                        break;
                }
            }).AddTo(this.disposable);
        }

        /// <summary>
        /// The first call builds the model, which applies the type itself; later calls choose
        /// ForceUpdate or Update according to isForce.
        /// </summary>
        private void UpdateModel(ResourceType resourceType, bool isForce)
        {
            if (this.model == null)
            {
                this.model = new AtelierTopModel(resourceType);
            }
            else
            {
                if (isForce) this.model.ForceUpdate(resourceType);
                else this.model.Update(resourceType);
            }
        }

        private void UpdateView()
        {
            this.view.SetView(this.model);
            this.view.Show();
        }

        private void OpenFilterPopup()
        {
            if (this.model.ResourceType.Value == ResourceType.Item)
            {
                this.OpenItemFilterPopup();
            }
            else
            {
                this.OpenWeaponFilterPopup();
            }
        }

        private void OpenSortPopup()
        {
            if (this.model.ResourceType.Value == ResourceType.Item)
            {
                this.OpenItemSortPopup();
            }
            else
            {
                this.OpenWeaponSortPopup();
            }
        }

        /// <summary>
        /// The popup is created and bound to the weapon type filter only on first use. OK applies
        /// the filter through UpdateWeaponFilter and redraws the view; Cancel only closes the
        /// popup.
        /// </summary>
        private void OpenWeaponFilterPopup()
        {
            if (this.weaponFilterPopup == null)
            {
                this.weaponFilterPopup = FilterPopup.Create();
                this.weaponFilterPopup.SetData(
                    WordManager.GetWord("title_filter"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () => {
                        PopupManager.CloseLatest();
                        this.model.UpdateWeaponFilter();
                        this.UpdateView();
                    },
                    () => {PopupManager.CloseLatest();});
            
                this.weaponFilterPopup.Add(this.model.WeaponRecipeListWithFilterSort.WeaponTypeFilter);
            }

            PopupManager.Open(this.weaponFilterPopup);
        }

        /// <summary>
        /// The sort settings are bound to the popup directly, so OK only needs to redraw the view.
        /// </summary>
        private void OpenWeaponSortPopup()
        {
            if (this.weaponSortPopup == null)
            {
                this.weaponSortPopup = SortPopup.Create();
                this.weaponSortPopup.SetData(
                    WordManager.GetWord("title_sort"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () => {PopupManager.CloseLatest(); this.UpdateView();},
                    () => {PopupManager.CloseLatest();});
            
                this.weaponSortPopup.Add(this.model.WeaponRecipeListWithFilterSort.Sort);
            }

            PopupManager.Open(this.weaponSortPopup);
        }


        /// <summary>
        /// Item counterpart of the weapon filter popup, bound to the item type filter.
        /// </summary>
        private void OpenItemFilterPopup()
        {
            if (this.itemFilterPopup == null)
            {
                this.itemFilterPopup = FilterPopup.Create();
                this.itemFilterPopup.SetData(
                    WordManager.GetWord("title_filter"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () => {
                        PopupManager.CloseLatest();
                        this.model.UpdateItemFilter();
                        this.UpdateView();
                    },
                    () => { PopupManager.CloseLatest(); });

                this.itemFilterPopup.Add(this.model.ItemRecipeListWithFilterSort.TypeFilter);
            }

            PopupManager.Open(this.itemFilterPopup);
        }

        /// <summary>
        /// Item counterpart of the weapon sort popup.
        /// </summary>
        private void OpenItemSortPopup()
        {
            if (this.itemSortPopup == null)
            {
                this.itemSortPopup = SortPopup.Create();
                this.itemSortPopup.SetData(
                    WordManager.GetWord("title_sort"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () => { PopupManager.CloseLatest(); this.UpdateView(); },
                    () => { PopupManager.CloseLatest(); });

                this.itemSortPopup.Add(this.model.ItemRecipeListWithFilterSort.Sort);
            }

            PopupManager.Open(this.itemSortPopup);
        }

        /// <summary>
        /// Checks the recipe's term again at click time. If it has expired, a popup is shown whose
        /// callback redraws the list. Otherwise the boost item ID is reset to 0 and the confirm
        /// page is opened with recipe_id.
        /// </summary>
        public void ToConfirm(int recipe_id)
        {
            var recipe = this.model.UserRecipeList.AllRecipeList.Find(r => recipe_id == r.RecipeID);
            if (!recipe.StartDate.IsInTerm(recipe.EndDate))
            {
                UICreator.OpenOutOfTermPopup(this.UpdateView);
                return;
            }

            var data = new Dictionary<string, object>();
            data.Add("recipe_id", recipe_id);
            AtelierConfirmModel.UpdateBoostItemID(0);
            HomePresenter.Instance.ChangePage(PageType.AtelierConfirm, data);
        }

        private IObservable<UniRx.Unit> DownloadVoice()
        {
          var cueName = CueSheetName.GetAtelier();
          return SoundManager.Instance.DownLoadAndRegisterCueSheet(cueName).AsSingleUnitObservable();
        }

        private void PlayVoice()
        {
            // Unity's integer Random.Range excludes its upper bound, so index is 1, 2, 3 or 4.
            var index = UnityEngine.Random.Range(1, 5);
            var cue = CueName.GetAtelier(index);
            // The handle is kept so that Close can stop this voice.
            this.voice = SoundManager.Instance.PlayVoice(cue, true);
        }

        /// <summary>
        /// Releases the view subscriptions and then the model.
        /// </summary>
        public void Dispose()
        {
            if (this.disposable != null)
                this.disposable.Dispose();

            if (this.model != null)
                this.model.Dispose();
        }
    }
}
