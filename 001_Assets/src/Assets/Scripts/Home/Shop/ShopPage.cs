/*
 * Drives the shop page: it wires view events to the page model, loads the shop list and each
 * shop's items from the API, runs purchases and plays the shop character's voice. Open rebuilds
 * the subscriptions and calls Reload, which clears everything, fetches the shop list and sets
 * model.SelectedShop. That property's subscriber fetches the selected shop's items once, caches
 * them in its ShopModel, and shows the items and character. An item click opens the buy popup,
 * whose OnBuy runs Execute to call the buy API, update the item, local resources and every shop's
 * point total, and then open the completion popup.
 */
using DG.Tweening;
using Jallalio.Networking;
using Proto.Api.Response;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace Jallalio.Home.Shop
{
    /// <summary>
    /// ショップページ
    /// </summary>
    public class ShopPage : PageBase, IDisposable
    {
        /// <summary>キャラクター未所持の初期値 ミリアのターンアップ</summary>
        private const int DEFAULT_UNIT_ID = 311009003;

        /// <summary>初期ショップ選択</summary>
        public const string DATA_KEY_INITIAL_SHOP_ID = "shop_id";

        /// <summary>ビュー</summary>
        private ShopPageView view = null;

        /// <summary>モデル</summary>
        private ShopPageModel model = null;

        /// <summary>イベントの登録解除用</summary>
        private CompositeDisposable disposable = null;

        /// <summary>ボイス再生を解除するために必要</summary>
        private IDisposable loadVoiceDisposable = null;

        /// <summary>購入決定ポップアップ</summary>
        ShopBuyPopup buyPopup = null;

        /// <summary>購入完了ポップアップ</summary>
        ShopBuyCompletePopup buyCompletePopup = null;

        private readonly CommonHeaderPresenter.ElementFlag HeaderElement =
            CommonHeaderPresenter.ElementFlag.Back |
            CommonHeaderPresenter.ElementFlag.Title |
            CommonHeaderPresenter.ElementFlag.Stamina |
            CommonHeaderPresenter.ElementFlag.Gold |
            CommonHeaderPresenter.ElementFlag.Crystal;

        public override PageType PageType
        {
            get { return PageType.Shop; }
        }

        public override BGType BGType
        {
            get { return BGType.Shop; }
        }

        /// <summary>
        /// ページを開く
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(HeaderElement);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_shop"));

            // Releasing the previous subscriptions first stops handlers from an earlier Open
            // firing twice. It also disposes and nulls the model, so a fresh ShopPageModel is
            // created below on every Open.
            Dispose();

            disposable = new CompositeDisposable();

            if (view == null) view = ShopPageView.Create();
            if (model == null) model = new ShopPageModel();

            // 購入完了ポップアップ
            if(buyCompletePopup == null)
            {
                buyCompletePopup = ShopBuyCompletePopup.CreatePopup();
                buyCompletePopup.gameObject.SetActive(false);
            }
            // 購入決定ポップアップ
            if(buyPopup == null)
            {
                buyPopup = ShopBuyPopup.CreatePopup();
                buyPopup.gameObject.SetActive(false);
            }

            // 購入ポップアップ
            view.OnClickItem
                .Subscribe(item =>
                {
                    buyPopup.OpenPopup(item.ModelData);
                })
                .AddTo(disposable);

            buyPopup.OnBuy
                .Subscribe(item =>
                {
                    Execute(item);
                })
                .AddTo(disposable);
            
            // ショップ切り替え
            model.SelectedShop
                .Subscribe(value =>
                {
                    // A ReactiveProperty pushes its current value as soon as it is subscribed, and
                    // ClearShop resets it to -1. So -1 means no shop is selected and is skipped.
                    if(value == -1)
                    {
                        return;
                    }

                    if (!model.ShopList.ContainsKey(value))
                    {
                        Debug.LogError(string.Format("ショップが存在しない ID = {0}", value));
                        return;
                    }

                    Loading.Instance.Show(LoadingType.Mini);

                    ShopModel shopModel = model.ShopList[value];
                    view.SetSelectedShop(shopModel, true);

                    // A null ItemList means this shop's items were never requested. After the
                    // first response they stay cached in the ShopModel, so switching back to the
                    // shop skips the API call.
                    if(shopModel.ItemList == null)
                    {
                        API.ShopItems(shopModel.ShopId)
                            .Subscribe(res =>
                            {
                                // On ShopOutOfPeriod the error popup opens and no items are added,
                                // so ItemList stays null and the items are requested again the
                                // next time this shop is selected.
                                if(res.ResponseStatusCode == ResStatusCode.ShopOutOfPeriod)
                                {
                                    OpenErrorPopup(ResStatusCode.ShopOutOfPeriod);
                                    return;
                                }

                                shopModel.Point = res.Response.Point;

                                foreach (var item in res.Response.ItemList)
                                {
                                    shopModel.AddItem(item);
                                }

                                // Only the first unit ID returned for a shop is stored. ClearShop
                                // does not empty ShopUnitId, so the entry survives reloads within
                                // the same page model.
                                if (!model.ShopUnitId.ContainsKey(shopModel.ShopId))
                                {
                                    model.ShopUnitId.Add(shopModel.ShopId, res.Response.ShopUnitId);
                                }

                                OnUpdateShopUnit(shopModel);
                            }).AddTo(disposable);
                    }
                    else
                    {
                        OnUpdateShopUnit(shopModel);
                    }

                    Loading.Instance.Hide();
                })
                .AddTo(disposable);
            
            view.OnClickShop
                .Subscribe(shop =>
                {
                    model.SelectedShop.Value = shop.ModelData.ShopId;
                })
                .AddTo(disposable);

            // When no initial shop is passed, FirstViewShopId is null and Reload falls back to the
            // first shop.
            if (data.ContainsKeySafe(DATA_KEY_INITIAL_SHOP_ID))
            {
                model.FirstViewShopId = (int)data[DATA_KEY_INITIAL_SHOP_ID];
            }
            else
            {
                model.FirstViewShopId = null;
            }

            Reload();
        }

        /// <summary>
        /// 商品とキャラクターの情報を更新してセットする
        /// </summary>
        private void OnUpdateShopUnit(ShopModel shopModel)
        {
            // ショップの新商品アイコン
            view.SetShopNewIcon(shopModel, false);

            // スクロールリストセット
            view.SetItemList(shopModel);

            // Needs a ShopUnitId entry for this shop, which the item-response path adds before its
            // first call here. The voice starts only after SetUnit reports that the character has
            // loaded and is shown.
            int unitId = model.ShopUnitId[shopModel.ShopId];

            // キャラ立ち絵セット
            view.SetUnit(unitId).
                Subscribe(_ =>
                {
                    // 立ち絵表示終わったらボイス再生
                    PlayVoice(unitId);
                }).AddTo(disposable);
        }

        /// <summary>
        /// キャラクターのボイス再生処理
        /// </summary>
        private void PlayVoice(int unitId)
        {
            // Stops the voice currently playing before choosing a cue sheet, so the previous
            // shop's voice does not carry on.
            SoundManager.Instance.StopVoiceAll();

            // キューシート名を決定
            string cueSheetName = string.Empty;
            // Cue sheet choice, for example: the default unit uses "Shop"; a unit whose master row
            // has character_id 12 uses "Shop_12"; a unit with no master row uses its own unit ID
            // after "Shop_".
            if (unitId == DEFAULT_UNIT_ID)
            {
                cueSheetName = "Shop";
            }
            else
            {
                Jallalio.Master.Unit unitMaster = Jallalio.Master.Unit.Get(unitId);

                if (unitMaster == null)
                {
                    cueSheetName = string.Format("Shop_{0}", unitId);
                }
                else
                {
                    cueSheetName = string.Format("Shop_{0}", unitMaster.character_id);
                }
            }

            // Disposing the previous download subscription means an earlier, slower load cannot
            // play its voice after the user has moved to another shop.
            if (loadVoiceDisposable != null)
            {
                loadVoiceDisposable.Dispose();
                loadVoiceDisposable = null;
            }

            loadVoiceDisposable = SoundManager.Instance.DownLoadAndRegisterCueSheet("Shop/" + cueSheetName, false)
                .DoOnCompleted(() =>
                {
                    if (unitId == DEFAULT_UNIT_ID)
                    {
                        // UnityEngine.Random.Range with int arguments excludes the upper bound, so
                        // this picks one of "Shop_1" to "Shop_4".
                        string cueName = "Shop_" + UnityEngine.Random.Range(1, 5);
                        SoundManager.Instance.PlayVoice(cueName, true);
                    }
                    else
                    {
                        // Other characters play a cue with the same name as their cue sheet.
                        SoundManager.Instance.PlayVoice(cueSheetName, true);
                    }
                }).Subscribe();
        }

        /// <summary>
        /// 不足分購入ポップアップ
        /// </summary>
        private void OpenFillDeficitPopup(ShopBuyModel item)
        {
            // 不足分のクリスタルが必要かチェックする
            int resourceTotal = item.ItemModel.Price * item.Count;
            // Total cost for the requested count, e.g. price 50 × count 3 = 150. FillDeficitModel
            // is built from that total and supplies the NeedCrystal value checked in
            // JudgeExchangeCrystal.
            var fillDeficit = new FillDeficitModel(resourceTotal);

            // 不足分を補うためのポップアップ
            ConfirmFillDeficitPopup.SetData(fillDeficit, () =>
            {
                // クリスタルを所持している場合はクリスタルに交換する処理
                JudgeExchangeCrystal(item, fillDeficit);
            }, PopupManager.CloseLatest);

            // Confirming continues in JudgeExchangeCrystal; cancelling only closes this popup.
            PopupManager.Open(ConfirmFillDeficitPopup.Instance);
        }

        /// <summary>
        /// クリスタルに交換可能か判定
        /// </summary>
        /// <param name="fillDeficit">不足分の情報</param>
        private void JudgeExchangeCrystal(ShopBuyModel item, FillDeficitModel fillDeficit)
        {
            // Checks that the user holds fillDeficit.NeedCrystal crystals. If so, the purchase
            // runs with isExchangeCrystal set to true; otherwise the popup is just closed.
            JudgeCondition.JudgeHaveResource(
                new ResourcePair(ResourceType.Crystal, 3, fillDeficit.NeedCrystal, 0),
                /* 交換可能 */ () => {
                    Execute(item, true);
                    PopupManager.CloseLatest();
                },
                /* 交換不可能 */ PopupManager.CloseLatest);
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="isExchangeCrystal">クリスタルに交換可能か</param>
        private void Execute(ShopBuyModel item, bool isExchangeCrystal = false)
        {
            Loading.Instance.Show(LoadingType.Mini);

            API.ShopBuy(item.ItemModel.ShopModelData.ShopId, item.ItemModel.ItemIndex, item.Count, isExchangeCrystal).Subscribe(res =>
            {
                if (res.ResponseStatusCode == ResStatusCode.ShopOutOfPeriod)
                {
                    // The buy popup closes first and the out-of-period error opens after it.
                    // Pressing OK on that error reloads the page.
                    PopupManager.CloseLatest(() => OpenErrorPopup(ResStatusCode.ShopOutOfPeriod));
                    return;
                }

                // Local stock is reduced by the requested count, not by anything read from the
                // response.
                item.ItemModel.Buy(item.Count);
                // These "before" values are read before LocalUser.UpdateResource below applies the
                // server's result, so they hold the amounts from before this purchase. Moving them
                // after that call would make them equal the new amounts.
                item.BeforeUserMaxWeaponCount = LocalUser.Instance.MaxWeaponCount;

                if (!item.ItemModel.IsPack)
                {
                    // For a single (non-pack) item, the first pack entry identifies the resource
                    // the user owns. Packs store -1, since they contain several resources.
                    item.BeforeItemCount = LocalUser.Instance.GetResourceValue(item.ItemModel.Pack[0].ResourceType, item.ItemModel.Pack[0].ResourceId);
                }
                else
                {
                    item.BeforeItemCount = -1;
                }

                view.UpdateItemUI(item.ItemModel);
                LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                // Recomputes every shop's displayed point. Crystal and gold shops read the updated
                // user totals. Any other shop with the same currency type as the buying shop has
                // the cost subtracted locally; for example, price 100 × count 3 lowers it by 300.
                // Shops with other currency types are left unchanged.
                model.ShopList.Values.ForEach(shopModel => 
                    {
                        if (shopModel.PointResourceType == ResourceType.Crystal)
                        {
                            shopModel.Point = LocalUser.Instance.CrystalTotal.Value;
                        }
                        else if (shopModel.PointResourceType == ResourceType.Gold)
                        {
                            shopModel.Point = LocalUser.Instance.Gold.Value;
                        }
                        else if (shopModel.PointResourceType == item.ItemModel.ShopModelData.PointResourceType)
                        {
                            shopModel.Point -= item.ItemModel.Price * item.Count;
                        }
                    });
                
                Loading.Instance.Hide();

                // The buy popup closes before the completion popup opens. When the completion
                // popup is dismissed, a sold-out item triggers a full reload of the current shop;
                // otherwise only the latest popup is closed.
                PopupManager.CloseLatest(() =>
                {
                    buyCompletePopup.OpenPopup(item, () =>
                    {
                        if (!item.ItemModel.HasStock)
                        {
                            // アイテムが全て売り切れていれば再度リロードする
                            Reload(model.SelectedShop.Value);
                        }
                        else
                        {
                            PopupManager.CloseLatest();
                        }
                    });
                });
            });
        }

        /// <summary>
        /// リロード リクエスト前の状態にもどす
        /// </summary>
        private void Reload()
        {
            // -1 is the "no shop requested" value that Reload(int) turns into the first shop.
            int shopId = -1;

            if (model.FirstViewShopId != null)
            {
                shopId = (int)model.FirstViewShopId;
            }

            Reload(shopId);
        }

        /// <summary>
        /// 指定したショップIDのショップページを開く
        /// </summary>
        /// <remarks>
        /// ショップIDが指定されていないか指定されたショップIDが現在開催中のものではない場合、現在開催中のショップ内１番目のショップを開きます。
        /// </remarks>
        /// <param name="shopId">開くショップID</param>
        private void Reload(int shopId)
        {

            // Popups, shop buttons, shop models and the item list are all cleared before the
            // request. model.ClearShop also resets SelectedShop to -1, so setting it below
            // notifies subscribers even when the same ID is chosen again.
            PopupManager.CloseAll();
            view.ClearShop(); // ビューのショップ削除
            model.ClearShop(); // ショップ情報初期化
            view.SetItemList(null);

            Loading.Instance.Show(LoadingType.Mini);

            API.ShopList().Subscribe(res =>
            {
                if(res.ResponseStatusCode == ResStatusCode.ShopOutOfPeriod)
                {
                    OpenErrorPopup(ResStatusCode.ShopOutOfPeriod);
                    return;
                }

                foreach (var shopData in res.Response.ShopList)
                {
                    model.AddShop(shopData);
                }

                view.SetShopList(model.ShopList);

                // Selection example: with shops 10 and 20 listed, a shopId of -1 or 30 selects 10
                // (the first key the dictionary enumerates), and a shopId of 20 selects 20.
                int selectedShopId = 0;
                if (shopId == -1)
                {
                    selectedShopId = model.ShopList.Keys.First();
                }
                else if (model.ShopList.ContainsKey(shopId))
                {
                    selectedShopId = shopId;
                }
                else
                {
                    selectedShopId = model.ShopList.Keys.First();
                }

                // Setting SelectedShop triggers the subscriber registered in Open, which loads and
                // shows that shop's items.
                model.SelectedShop.Value = selectedShopId;
                Loading.Instance.Hide();
                view.Show();
            }).AddTo(disposable);
        }

        /// <summary>
        /// ステイタスコードに応じてエラーポップアップを開く
        /// </summary>
        private void OpenErrorPopup(ResStatusCode error)
        {
            // The loading indicator is hidden for any status code, but only ShopOutOfPeriod opens
            // a popup.
            Loading.Instance.Hide();
            
            switch (error)
            {
                case ResStatusCode.ShopOutOfPeriod:
                    CommonPopup popup = CommonPopup.Create();
                    // The OK handler closes the popup, reloads using the initial shop ID, and then
                    // destroys the popup object created here.
                    popup.SetData(WordManager.GetWord("title_error"), WordManager.GetWord("shop_out_of_period"), WordManager.GetWord("btn_yes"), /* ok */ () => {
                        PopupManager.CloseLatest(() =>
                        {
                            // リロード
                            Reload();
                            UnityEngine.Object.Destroy(popup.gameObject);
                        });
                    });
                    PopupManager.Open(popup);
                    break;
            }
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            // Voices are stopped here because Dispose only cancels a pending voice download, not a
            // voice that is already playing.
            SoundManager.Instance.StopVoiceAll();

            Dispose();
        }

        /// <summary>
        /// Each step checks for null first, so the call at the start of Open releases only what
        /// exists. The view is hidden but kept for reuse; the model is discarded and recreated by
        /// the next Open.
        /// </summary>
        public void Dispose()
        {
            if (loadVoiceDisposable != null)
            {
                loadVoiceDisposable.Dispose();
                loadVoiceDisposable = null;
            }

            // イベントを登録解除する
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

            // スクロールするUIオブジェクトを削除
            if (view != null)
            {
                view.SetItemList(null);
                view.Hide();
            }

            // モデル破棄
            if (model != null)
            {
                model.Dispose();
                model = null;
            }
        }
    }
}
