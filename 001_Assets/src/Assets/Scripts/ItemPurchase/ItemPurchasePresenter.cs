/*
 * Drives one session of the purchase screen: it builds the view, the model and the popups, asks
 * the server for the shop top data, and wires UI streams and billing events together. Control
 * starts in Create, which runs OnInitialize; the server reply either sends the user to age
 * confirmation or reaches OnAPIComplete, which binds every button and the expiry timer. Billing
 * results come back through the billing manager's OnError, OnCancel and OnComplete events. All
 * subscriptions go into one CompositeDisposable, so Dispose tears down streams, events and created
 * objects together.
 */
using System;
using UniRx;
using Jallalio.Networking;
using Proto.Api.Response;
using Spy.Billing;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchasePresenter : IDisposable
    {
        /// <summary>
        /// Holds every stream subscription made by this presenter; it is recreated in OnInitialize
        /// and disposed last in Dispose.
        /// </summary>
        CompositeDisposable disposable;

        ItemPurchaseView view;
        ItemPurchaseModel model;
        ItemPurchaseBuyCompletePopup buyCompletePopup;
        ItemPurchaseDescriptionPopup descriptionPopup;
        CommonPopup msgPopup;

        /// <summary>
        /// Suffix for platform-specific description prefabs; it always returns "Android", so those
        /// paths end in "_Android".
        /// </summary>
        static string GetPlatformString()
        {
            return "Android";
        }

        ItemPurchasePresenter()
        {
        }

        /// <summary>
        /// The private constructor leaves Create as the way to get a presenter, and Create runs
        /// OnInitialize before returning it.
        /// </summary>
        public static ItemPurchasePresenter Create()
        {
            ItemPurchasePresenter presenter = new ItemPurchasePresenter();
            presenter.OnInitialize();
            return presenter;
        }

        // アプリを閉じないとリロードされない情報を指定時間以内に再読み込みさせないための値
        static float updateTime = 0;

        /// <summary>
        /// updateTimeを取得
        /// </summary>
        public static float UpdateTime
        {
            get
            {
                return updateTime;
            }
        }


        void OnInitialize()
        {
            // Dispose clears any earlier state and unhooks billing events; because it nulls every
            // field, each null check below then builds a fresh instance.
            Dispose();
            disposable = new CompositeDisposable();

            // Removing each handler before adding it keeps it registered only once even if
            // initialization runs again.
            JallalioBillingManager.Instance.OnError -= OnError;
            JallalioBillingManager.Instance.OnError += OnError;
            JallalioBillingManager.Instance.OnCancel -= OnCancel;
            JallalioBillingManager.Instance.OnCancel += OnCancel;
            JallalioBillingManager.Instance.OnComplete -= OnComplete;
            JallalioBillingManager.Instance.OnComplete += OnComplete;

            // View
            if (view == null)
            {
                view = ItemPurchaseView.Create();
                // The view is created hidden and shown only in OnAPIComplete, so nothing displays
                // before the data arrives.
                view.gameObject.SetActive(false);
            }

            if(model == null)
            {
                model = new ItemPurchaseModel();
            }

            if(buyCompletePopup == null)
            {
                buyCompletePopup = ItemPurchaseBuyCompletePopup.Create(CanvasManager.Instance.OverlayCanvas.transform);
                buyCompletePopup.gameObject.SetActive(false);
            }

            if (msgPopup == null)
            {
                msgPopup = CommonPopup.Create(CanvasManager.Instance.OverlayCanvas.transform);
                msgPopup.gameObject.SetActive(false);
            }

            if (descriptionPopup == null)
            {
                descriptionPopup = ItemPurchaseDescriptionPopup.Create(CanvasManager.Instance.OverlayCanvas.transform);
                descriptionPopup.gameObject.SetActive(false);
            }

            // The mini loading indicator stays up until BillingTop answers; the subscription lives
            // in disposable, so disposing before the reply drops it.
            Loading.Instance.Show(LoadingType.Mini);
            API.BillingTop()
            .Subscribe(res =>
            {
                JallalioBillingManager.Log("API.BillingTop");
                Loading.Instance.Hide();
                updateTime = TimeEx.realtimeSinceStartup;

                // A zero RegisteredBirthday skips all the list wiring and hands control to the
                // manager's age confirmation instead.
                if(res.Response.RegisteredBirthday == 0)
                {
                    // ブロックする
                    // 生年月日登録
                    ItemPurchaseManager.OpenAgeConfirm();
                }
                else
                {
                    OnAPIComplete(res.Response);
                }
            })
            .AddTo(disposable);
        }

        /// <summary>
        /// Runs on the billing manager's completion event and acts only when OnPurchase has already
        /// set an item on the complete popup. The tracking call is wrapped so any exception from it
        /// is swallowed and the popup still opens, with the after count read from LocalUser.
        /// </summary>
        void OpenPurchaseCompletePopup()
        {
            JallalioBillingManager.Log("OpenPurchaseCompletePopup");

            if (buyCompletePopup.HasItem)
            {
                try
                {
                    var item = buyCompletePopup.ItemModel;
                    if (item.IsSubscriptionItem)
                    {
                        AppsflyerManager.Instance.TrackBuySubscription(item.Item.ProductId, item.Item.Price);
                    }
                    else
                    {
                        AppsflyerManager.Instance.TrackBuyItem(item.Item.ProductId, item.Item.Price);
                    }
                }
                catch
                {
                }

                buyCompletePopup.SetAfterCrystalCount(LocalUser.Instance.CrystalTotal.Value);
                buyCompletePopup.gameObject.SetActive(true);
                ItemPurchaseManager.OpenPopup(buyCompletePopup);
            }
        }

        /// <summary>
        /// Builds a new CommonPopup for each cancel rather than reusing msgPopup; its button closes
        /// through the manager so the popup counter stays in step.
        /// </summary>
        void OpenPurchaseCancelPopup()
        {
            JallalioBillingManager.Log("OpenPurchaseCancelPopup");

            var popup = CommonPopup.Create(CanvasManager.Instance.OverlayCanvas.transform);
            popup.SetData(WordManager.GetWord("purchase_confirm_title"), WordManager.GetWord("purchase_cancel_msg"),
                WordManager.GetWord("purchase_confirm_btn"), () =>
                {
                    ItemPurchaseManager.ClosePopup();
                }
            );

            ItemPurchaseManager.OpenPopup(popup);
        }

        /// <summary>
        /// Called once the server reply allows purchasing: it binds every UI stream into
        /// disposable, fills the model and view, starts the expiry timer and finally opens the
        /// list.
        /// </summary>
        void OnAPIComplete(ResponseTop res)
        {
            JallalioBillingManager.Log("OnAPIComplete");

            // Confirming a completed purchase reloads the whole screen, which disposes this
            // presenter and fetches items and counts again.
            buyCompletePopup.OnComfirm().Subscribe(_ => {
                ItemPurchaseManager.Reload();
            })
            .AddTo(disposable);

            // Binds the crystal label to the model; the value assigned further down reaches the
            // view through this subscription.
            model.CrystalCount.Subscribe(value =>
            {
                view.ItemList.SetCrystalCount(value);
            })
            .AddTo(disposable);

            view.ItemList.OnCloseButton()
            .Subscribe(_ =>
            {
                // Disposal waits for the close callback, so the list is closed before this
                // presenter and the manager's presenters are torn down.
                ItemPurchaseManager.ClosePopup(() => {
                    // リスト閉じて終了時 古い情報で_billingHelperが再初期化されるためアイテム情報利用不可
                    Dispose();
                    ItemPurchaseManager.Close();
                });
            })
            .AddTo(disposable);

            view.ItemList.OnPurchase()
            .Subscribe(itemModel =>
            {
                // The before count and the item are set before billing starts because OnComplete
                // later depends on this popup's HasItem and ItemModel.
                buyCompletePopup.SetBeforeCrystalCount(LocalUser.Instance.CrystalTotal.Value);
                buyCompletePopup.Set(itemModel);
                JallalioBillingManager.Instance.StartBilling(itemModel);
            })
            .AddTo(disposable);

            // サブスクリプション
            view.ItemList.OnSubscription()
            .Subscribe(model => {
                // The description prefab path is built from the subscription id, so an id of 3
                // loads "Description/Subscription_3".
                descriptionPopup.Set(model.Item.Name, "Description/Subscription_" + model.Item.SubscriptionId);
                ItemPurchaseManager.OpenPopup(descriptionPopup);
            })
            .AddTo(disposable);

            // 特定商取引法
            view.ItemList.OnSpecifiedCommercialTransactions()
            .Subscribe(_ =>
            {
                // With the platform suffix this loads
                // "Description/SpecifiedCommercialTransactions_Android".
                descriptionPopup.Set(WordManager.GetWord("specified_commercial_transactions"), "Description/SpecifiedCommercialTransactions_" + GetPlatformString());
                ItemPurchaseManager.OpenPopup(descriptionPopup);
            })
            .AddTo(disposable);

            // 資金決済法
            view.ItemList.OnFundSettlement()
            .Subscribe(_ =>
            {
                descriptionPopup.Set(WordManager.GetWord("fund_settlement "), "Description/FundSettlement_" + GetPlatformString());
                ItemPurchaseManager.OpenPopup(descriptionPopup);
            })
            .AddTo(disposable);

            // Closes the latest popup whether the button or the base close event fired.
            descriptionPopup.OnComfirm().Subscribe(_ => {
                ItemPurchaseManager.ClosePopup();
            }).AddTo(disposable);

            // 初期値設定
            model.CrystalCount.Value = LocalUser.Instance.CrystalTotal.Value;

            // The view is shown only now, after every binding is in place.
            view.gameObject.SetActive(true);

            // The model builds item models from the server list and the view receives the same
            // list instance the model owns.
            model.AddItem(res.ItemList);
            view.ItemList.SetItemList(model.ItemListModel);

            // 制限時間制御
            Observable.Interval(TimeSpan.FromSeconds(0.5))
            .Subscribe(_ => {
                // エラー対策
                foreach (var uiModule in view.ItemList.ItemUIList)
                {
                    // Skips entries whose component or GameObject Unity reports as destroyed.
                    if (uiModule == null || uiModule.gameObject == null)
                    {
                        continue;
                    }

                    // The loop stops at once after a reload because Reload disposes this
                    // presenter, including this timer.
                    if (uiModule.UpdateLimitTime())
                    {
                        // リロード
                        ItemPurchaseManager.Reload();
                        break;
                    }
                }
            })
            .AddTo(disposable);

            // Opens the list through the manager so it counts toward popupCount and is included by
            // CloseAllPopup.
            view.OpenItemList();
        }

        /// <summary>
        /// Maps billing error codes to a message in the shared msgPopup: a general billing error
        /// returns the app to its first scene, while the age, out-of-period and unknown cases
        /// reload the purchase screen.
        /// </summary>
        void OnError(ResStatusCode errorCode)
        {
            switch (errorCode)
            {
                case ResStatusCode.BillingError:
                    msgPopup.SetData(WordManager.GetWord("purchase_item_title"), WordManager.GetWord("purchase_error"),
                    WordManager.GetWord("btn_yes"), () => {
                        LevelManager.Instance.ResetToFirstScene();
                    });
                    ItemPurchaseManager.OpenPopup(msgPopup);
                    break;

                case ResStatusCode.BillingRestrictionsByAge:
                    msgPopup.SetData(WordManager.GetWord("purchase_item_title"), WordManager.GetWord("purchase_restrictions_by_age"),
                        WordManager.GetWord("btn_yes"), () =>
                        {
                            ItemPurchaseManager.Reload();
                        });
                    ItemPurchaseManager.OpenPopup(msgPopup);
                    break;

                case ResStatusCode.BillingShopOutOfPeriod:
                    msgPopup.SetData(WordManager.GetWord("purchase_item_title"), WordManager.GetWord("purchase_out_of_period"),
                        WordManager.GetWord("btn_yes"), () =>
                        {
                            ItemPurchaseManager.Reload();
                        });
                    ItemPurchaseManager.OpenPopup(msgPopup);
                    break;

                default:
                    msgPopup.SetData(WordManager.GetWord("purchase_item_title"), WordManager.GetWord("purchase_error"),
                    WordManager.GetWord("btn_yes"), () =>
                    {
                        ItemPurchaseManager.Reload();
                    });
                    ItemPurchaseManager.OpenPopup(msgPopup);
                    break;
            }
        }

        void OnCancel()
        {
            OpenPurchaseCancelPopup();
        }

        void OnComplete()
        {
            OpenPurchaseCompletePopup();
        }

        /// <summary>
        /// Unhooks billing events, destroys the created GameObjects, disposes the model and finally
        /// all subscriptions. Each field is nulled after release, so a later call only unhooks
        /// events and logs.
        /// </summary>
        public void Dispose()
        {
            JallalioBillingManager.Instance.OnError -= OnError;
            JallalioBillingManager.Instance.OnCancel -= OnCancel;
            JallalioBillingManager.Instance.OnComplete -= OnComplete;

            JallalioBillingManager.Log("ItemPurchasePresenter Dispose");
            if (view != null)
            {
                UnityEngine.Object.Destroy(view.gameObject);
                view = null;
            }
            if (model != null)
            {
                model.Dispose();
                model = null;
            }

            if(buyCompletePopup != null)
            {
                UnityEngine.Object.Destroy(buyCompletePopup.gameObject);
                buyCompletePopup = null;
            }

            if (descriptionPopup != null)
            {
                UnityEngine.Object.Destroy(descriptionPopup.gameObject);
                descriptionPopup = null;
            }

            if (msgPopup != null)
            {
                UnityEngine.Object.Destroy(msgPopup.gameObject);
                msgPopup = null;
            }

            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
