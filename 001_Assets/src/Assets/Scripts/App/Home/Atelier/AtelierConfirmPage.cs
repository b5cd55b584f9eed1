/*
 * Drives the atelier confirm screen, where the player reviews one recipe and crafts from it.
 * Prepare reads the recipe id and builds or refreshes the model. It then sets the header, creates
 * the view and wires its buttons once, and loads the background and both crafting animation
 * bundles; Open then fills and shows the view. Execute checks the recipe term, the home weapon
 * count for weapons, and gold, with a crystal top-up as fallback, before calling RecipeCreate. The
 * response updates the local user, plays a two-second crafting popup and then opens the result
 * overlay, whose close goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Atelier
{
    public class AtelierConfirmPage : PageBase, IDisposable
    {
        public const string DATA_KEY_RECIPE_ID = "recipe_id";
        /// <summary>
        /// Open only checks whether this key is present; its value is never read.
        /// </summary>
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";

        /// <summary>
        /// Ids passed to AssetPath.ToAtelierMakeAnimBG in Prepare; AtelierMakeAnimationPopup.Play
        /// sets its item and weapon backgrounds to the same 0 and 1.
        /// </summary>
        public const int BG_ID_FOR_ITEM = 0;
        public const int BG_ID_FOR_WEAPON = 1;


        AtelierConfirmView view;
        AtelierConfirmModel model;
        ItemSelectPopup itemSelectPopup;

        Jallalio.Home.Route.RoutePresenter routePresenter;
        AtelierMakeAnimationPopup makeAnimationPopup;

        public override PageType PageType { get { return PageType.AtelierConfirm; } }
        public override Jallalio.BGMType BGMType { get { return Jallalio.BGMType.Base; } }

        /// <summary>
        /// Holds every subscription this page makes: button handlers, boost popup handlers, API
        /// calls and animation timers. All are released in Dispose.
        /// </summary>
        CompositeDisposable disposable = new CompositeDisposable();

        public override System.IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // If the key is missing or not an int, the error is logged and the recipe id stays 0,
            // which is still passed to the model.
            var recipeId = 0;
            try
            {
                recipeId = (int)data[DATA_KEY_RECIPE_ID];
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("error : " + e.Message);
            }

            UpdateModel(recipeId);

            var title_key = model.ResourceType == (int)ResourceType.Weapon ? "recipe_weapon_title" : "recipe_item_title";
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord(title_key));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            // The view and its button subscriptions are made only on the first Prepare, so
            // Initialize never subscribes twice. Later visits reuse them with the refreshed model.
            if (view == null)
            {
                view = AtelierConfirmView.Create();
                Initialize();
            }
            // Kept hidden until Open calls UpdateView.
            view.Hide();

            BackgroundManager.Instance.InCover();

            // Resource types other than weapon or item load no background and leave an observable
            // that emits one Unit right away.
            var bgLoadFunc = Observable.ReturnUnit();
            if (model.ResourceType == (int)ResourceType.Weapon)
                bgLoadFunc = BackgroundManager.Instance.LoadBG(BGType.AtelierWeapon);
            else if (model.ResourceType == (int)ResourceType.Item)
                bgLoadFunc = BackgroundManager.Instance.LoadBG(BGType.AtelierItem);

            var animLoadPaths = new string[]
            {
                AssetPath.ToAtelierMakeAnimBG(BG_ID_FOR_ITEM),
                AssetPath.ToAtelierMakeAnimBG(BG_ID_FOR_WEAPON),
            };
            // Both animation backgrounds are loaded whatever the type and are tied to the view's
            // GameObject, so either one can play after crafting.
            var animLoadFunc = ResourceLoader.LoadAssetBundles(animLoadPaths, view.gameObject).AsSingleUnitObservable();

            // Zip emits once both loads have emitted, which marks the page as ready to open.
            return Observable.Zip(bgLoadFunc, animLoadFunc)
                .Select(_ => Unit.Default);
        }

        /// <summary>
        /// 開く直前に呼ばれます。
        /// 表示も担当
        /// </summary>
        /// <param name="data"></param>
        public override void Open(Dictionary<string, object> data)
        {
            UpdateView();

            var isBackFromQuest = data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE);
            // After a quest the back history is rebuilt and the route panel is reopened for the
            // same recipe.
            if (isBackFromQuest)
            {
                OnBackFromQuestScene((ResourceType)model.ResourceType);
                OpenRoute();
            }
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
        }

        /// <summary>
        /// Stores the recipe id under the same key Prepare reads, so coming back to this page
        /// rebuilds the same recipe.
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_RECIPE_ID, model.RecipeID);
            BackManager.Register(PageType, data);
        }

        void Initialize()
        {
            // If the recipe is outside its term, a popup opens whose close goes back. Otherwise
            // weapons first pass the home weapon count check, and then gold is checked: enough
            // gold calls CreateAPI(false), too little opens the fill deficit popup.
            view.OnClickExecute.Subscribe(_ =>
            {
                var userRecipeList = LocalUser.Instance.UserRecipeList;

                if (model.ResourceType == (int)ResourceType.Weapon)
                {
                    var userRecipeWeapon = userRecipeList.WeaponRecipeList.Find(recipe => model.RecipeID == recipe.RecipeID);

                    if (!userRecipeWeapon.StartDate.IsInTerm(userRecipeWeapon.EndDate))
                    {
                        Jallalio.UI.UICreator.OpenOutOfTermPopup(() => BackManager.Back());
                        return;
                    }
                }
                else if (model.ResourceType == (int)ResourceType.Item)
                {
                    var userRecipeItem = userRecipeList.ItemRecipeList.Find(recipe => model.RecipeID == recipe.RecipeID);
                    if (!userRecipeItem.StartDate.IsInTerm(userRecipeItem.EndDate))
                    {
                        Jallalio.UI.UICreator.OpenOutOfTermPopup(() => BackManager.Back());
                        return;
                    }
                }

                System.Action createAPI = () =>
                {
                    ResourcePair resourcePair = new ResourcePair(ResourceType.Gold, 0, model.NeedGold);
                    JudgeCondition.JudgeHaveResource(resourcePair, () => CreateAPI(false), OpenFillDeficitPopup);

                };

                if (model.ResourceType == (int)ResourceType.Weapon)
                    JudgeCondition.JudgeWeaponCountInHome(createAPI);
                else createAPI();

            }).AddTo(disposable);

            // Lists owned boost items of the recipe's kind, sorted by key, with a positive amount
            // and a master inside its period. The current boost id is passed so the popup can mark
            // it.
            view.OnClickBoost.Subscribe(_ =>
            {
                var itemType = model.ResourceType == (int)ResourceType.Weapon ? ItemType.BoostWeapon : ItemType.BoostItem;
                var id = AtelierConfirmModel.BoostItemID;

                var items = LocalUser.Instance.Item
                .OrderBy(i => i.Key)
                .Select(i => i.Value)
                .Where(i => i.master.item_category == (int)itemType)
                .Where(i => i.amount > 0)
                .Where(i => i.master.start_at.IsWithInPeriod(i.master.end_at));

                // The popup and its handlers are built once; later clicks only refresh its data.
                if (itemSelectPopup == null)
                {
                    itemSelectPopup = ItemSelectPopup.Create();

                    itemSelectPopup.OnClick.Subscribe(content =>
                    {
                        // Selecting stores the item id and any other button clears it to 0.
                        // UpdateView then redraws the boost image from that stored id.
                        if (content.CurrentButtonType == ItemSelectPopupContent.ButtonType.Select)
                            AtelierConfirmModel.UpdateBoostItemID(content.ItemModel.id);
                        else AtelierConfirmModel.UpdateBoostItemID(0);

                        UpdateView();

                        PopupManager.CloseLatest();
                    }).AddTo(disposable);

                    itemSelectPopup.OnClickClose.Subscribe(__ =>
                    {
                        PopupManager.CloseLatest();
                    }).AddTo(disposable);

                }

                itemSelectPopup.SetData(items, ItemSelectPopupContent.ButtonType.Select, id);
                PopupManager.Open(itemSelectPopup);
            }).AddTo(disposable);

            view.OnClickRoute.Subscribe(_ =>
            {
                OpenRoute();
            }).AddTo(disposable);
        }

        void UpdateModel(int recipe_id)
        {
            if (model == null)
                model = new AtelierConfirmModel(recipe_id);
            else model.Update(recipe_id);
        }

        /// <summary>
        /// Sends the craft request with the stored boost id. is_exchange_crystal is true only on
        /// the crystal top-up path, and the loading indicator is hidden once the response has been
        /// handled.
        /// </summary>
        void CreateAPI(bool is_exchange_crystal)
        {
            var recipe_id = model.RecipeID;
            var item_temp_id = AtelierConfirmModel.BoostItemID;

            Loading.Instance.Show(LoadingType.Mini);
            API.RecipeCreate(recipe_id, item_temp_id, is_exchange_crystal).Subscribe(res =>
            {
                Action onClose = () => BackManager.Back();
                var page = new AtelierResultOverlayPage();

                if (model.ResourceType == (int)ResourceType.Weapon)
                {
                    AppsflyerManager.Instance.TrackCreateWeapon();
                    // The local user must be updated before the result overlay runs, because
                    // OpenWeapon looks up the new weapon through LocalUser.FindWeapon.
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);

                    //武器は複数で増えるものでもないので0番目
                    var userWeapon = res.Response.UpdateResourceResult.TUserWeaponList[0];
                    int user_weapon_id = userWeapon.UserWeaponId;

                    Action action = () => page.OpenWeapon(user_weapon_id: user_weapon_id, onClose: onClose);
                    OpenMakeAnimation(ResourceType.Weapon, action);
                }
                else
                {
                    AppsflyerManager.Instance.TrackCreateItem();
                    // Read before UpdateResource runs below, so it is the count before crafting.
                    // FirstOrDefault gives 0 when the item was not owned yet.
                    var defaultCount = LocalUser.Instance.Item.Where(kvp => kvp.Key == model.Item.item_id).Select(kvp => kvp.Value.amount).FirstOrDefault();
                    var item = res.Response.UpdateResourceResult.TUserItemList.Where(userItem => model.Item.item_id == userItem.ItemId).FirstOrDefault();

                    //アイテム取得後の所持数を算出
                    var item_id = item.ItemId;
                    // The response carries the new total, so the difference is the number gained:
                    // owning 3 with a returned amount of 5 shows 2.
                    var after_possession_amount = item.Amount - defaultCount;

                    var master = Master.Item.Get(item_id);
                    Action action = () => page.OpenItem(item: master, amount: after_possession_amount, onClose: onClose);
                    OpenMakeAnimation(ResourceType.Item, action);
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                }
                Loading.Instance.Hide();
            }).AddTo(disposable);
        }

        /// <summary>
        /// Shows the crystal cost of covering the gold shortfall. Confirming checks crystals, and
        /// cancel closes the popup.
        /// </summary>
        void OpenFillDeficitPopup()
        {
            var fillDeficit = new FillDeficitModel(model.NeedGold);
            ConfirmFillDeficitPopup.SetData(fillDeficit, () => { JudgeExchangeCrystal(fillDeficit); }, PopupManager.CloseLatest);
            PopupManager.Open(ConfirmFillDeficitPopup.Instance);
        }

        void JudgeExchangeCrystal(FillDeficitModel fillDeficit)
        {
            // Crystals are checked against the shortfall. With enough crystals, the craft is sent
            // with the exchange flag and the confirm popup is closed; otherwise the popup is only
            // closed.
            var new_resource_pair = new ResourcePair(ResourceType.Crystal, 3, fillDeficit.NeedCrystal);
            var on_success = new System.Action(() =>
            {
                CreateAPI(true);
                PopupManager.CloseLatest();
            });
            JudgeCondition.JudgeHaveResource(new_resource_pair,
                                           on_success,
                                           PopupManager.CloseLatest);
        }

        /// <summary>
        /// The route presenter is created on first use and reused after that.
        /// </summary>
        void OpenRoute()
        {
            if (routePresenter == null)
                routePresenter = new Route.RoutePresenter();

            routePresenter.Open(model.RecipeID);
        }

        /// <summary>
        /// Shows the crafting popup for two seconds, then closes the topmost popup and runs
        /// afterAction, which opens the result overlay.
        /// </summary>
        void OpenMakeAnimation(ResourceType resourceType, Action afterAction = null)
        {
            if (makeAnimationPopup == null)
                makeAnimationPopup = AtelierMakeAnimationPopup.Create();

            PopupManager.Open(makeAnimationPopup);
            makeAnimationPopup.Play(resourceType);

            Observable.Timer(System.TimeSpan.FromSeconds(2)).Take(1).Subscribe(_ =>
            {
                PopupManager.CloseLatest();
                afterAction?.Invoke();
            }).AddTo(disposable);
        }

        void UpdateView()
        {
            view.SetView(model);
            view.Show();
        }

        void OnBackFromQuestScene(ResourceType resourceType)
        {
            //戻り先を設定
            Dictionary<string, object> data_top = new Dictionary<string, object>();
            Dictionary<string, object> data_facility = new Dictionary<string, object>();
            // The atelier top is given the current recipe's resource type; the three pages are
            // registered in order Top, FacilityTop, AtelierTop.
            Dictionary<string, object> data_atelier = new Dictionary<string, object>() { { "resource_type", resourceType } };
            BackManager.Register(PageType.Top, data_top);
            BackManager.Register(PageType.FacilityTop, data_facility);
            BackManager.Register(PageType.AtelierTop, data_atelier);
        }

        public void Dispose()
        {
            disposable.DisposeSafe();
            model.DisposeSafe();
        }
    }
}
