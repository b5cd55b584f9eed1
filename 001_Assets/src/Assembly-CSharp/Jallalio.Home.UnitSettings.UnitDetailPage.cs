/*
 * Controls the unit detail page in the home page flow. Open reads the unit id, the first tab and
 * the list of unit ids from the page data, then creates or updates the model. It creates the view
 * and wires its events once through Initialize, and fills the view. The view's events lead to tab
 * changes, to other pages (level-up or evolve materials, board, equipment change), to popups, and
 * to stepping through the id list. RegisterToBackStack writes the same three keys, so returning to
 * this page restores the unit, tab and list. All subscriptions share one CompositeDisposable that
 * is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy;
using Spy.Unit;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
    /// <summary>
    /// キャラクター＞詳細ページのPageControllerクラス
    /// </summary>
    public class UnitDetailPage : PageBase, IDisposable
    {
        /// <summary>
        /// Despite its text, this key carries the unit id. Open and RegisterToBackStack both use
        /// these constants, so whatever is registered can be read back.
        /// </summary>
        public const string DATA_KEY_UNIT_ID = "user_id";
        public const string DATA_KEY_FIRST_VIEW = "first_view";
        public const string DATA_KEY_UNIT_ID_LIST = "unit_id_list";

        // Properties

        /// <summary>
        /// ページ種別
        /// </summary>
        public override PageType PageType
        {
            get
            {
                return PageType.UnitDetail;
            }
        }

        public override BGType BGType
        {
            get
            {
                return BGType.User;
            }
        }

        public override BGMType BGMType
        {
            get
            {
                return BGMType.DontChange;
            }
        }

        /// <summary>
        /// ページに遷移したときに呼ばれるメソッド
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title | CommonHeaderPresenter.ElementFlag.Stamina | CommonHeaderPresenter.ElementFlag.Gold | CommonHeaderPresenter.ElementFlag.Crystal);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_unit_detail"));

            int unitId = 0;
            DetailType firstView = DetailType.Status;
            IEnumerable<int> unitIdList = Enumerable.Empty<int>();
            // A missing key or a wrong boxed type throws, for example a boxed long under the id
            // key fails the (int) cast. The error is logged and Open returns with the header
            // already shown but the model and view unchanged.
            try
            {
                unitId = (int)data[UnitDetailPage.DATA_KEY_UNIT_ID];
                firstView = (DetailType)data[UnitDetailPage.DATA_KEY_FIRST_VIEW];
                unitIdList = (IEnumerable<int>)data[UnitDetailPage.DATA_KEY_UNIT_ID_LIST];
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("error : " + e.Message);
                return;
            }

            // On the first open the model is built from the data. Later opens reuse it and also
            // record the requested tab.
            if (this.model == null)
            {
                this.model = new UnitDetailModel(unitId, unitIdList);
            }
            else
            {
                this.UpdateModel(unitId, unitIdList);
                this.model.CurrentDetailType = firstView;
            }

            // Initialize runs only when the view is first created, so reopening the page does not
            // subscribe the events a second time.
            if (this.view == null)
            {
                this.view = UnitDetailParentView.Create();
                this.UpdateView(firstView);
                this.Initialize();
                return;
            }
            this.UpdateView(firstView);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            // The view is only hidden, not destroyed, so the next Open reuses it along with its
            // subscriptions.
            this.view.Hide();
        }

        public override void RegisterToBackStack()
        {
            // These values mirror what Open reads, including the tab currently shown.
            var data = new Dictionary<string, object>();
            data.Add(UnitDetailPage.DATA_KEY_UNIT_ID, this.model.UnitID);
            data.Add(UnitDetailPage.DATA_KEY_FIRST_VIEW, this.model.CurrentDetailType);
            data.Add(UnitDetailPage.DATA_KEY_UNIT_ID_LIST, this.model.UnitIds);
            BackManager.Register(this.PageType, data);
        }

        /// <summary>
        /// このページで使用する全てのイベントの初期化メソッド
        /// </summary>
        private void Initialize()
        {
            Observable.Merge<DetailType>(new IObservable<DetailType>[]
            {
                    this.view.OnStatus,
                    this.view.OnSkill,
                    this.view.OnEquip,
                    this.view.OnProfile
            }).Subscribe(delegate (DetailType type)
            {
                this.model.CurrentDetailType = type;
                this.view.ChangeContent(type);
            }).AddTo(this.disposable);
            this.view.OnCard.Subscribe(delegate (UniRx.Unit _)
            {
                this.OpenCardView();
            }).AddTo(this.disposable);
            // The unlocked and locked level-up buttons share one handler. A unit on assignment
            // gets a notice popup. A unit at max level goes to evolve-material selection, and any
            // other unit goes to level-up materials, both keyed by "unit_id".
            Observable.Merge<UniRx.Unit>(new IObservable<UniRx.Unit>[]
            {
                this.view.OnLevelup,
                this.view.OnLockLevelup
            }).Subscribe(delegate (UniRx.Unit _)
            {
                if (JudgeCondition.JudgeSpying(this.model.UnitID))
                {
                    this.OpenSpyingPopup();
                    return;
                }
                if (this.model.UserUnit.IsLevelMax)
                {
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    dictionary.Add("unit_id", this.model.UnitID);
                    HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.UnitEvolveSelectMaterial, dictionary, true, false, false);
                    return;
                }
                Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
                dictionary2.Add("unit_id", this.model.UnitID);
                HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.UnitLvupSelectMaterial, dictionary2, true, false, false);
            }).AddTo(this.disposable);
            // The board page receives the unit under the key "id", not "unit_id".
            Observable.Merge<UniRx.Unit>(new IObservable<UniRx.Unit>[]
            {
                    this.view.OnBoard,
                    this.view.OnLockBoard
            }).Subscribe(delegate (UniRx.Unit _)
            {
                if (JudgeCondition.JudgeSpying(this.model.UnitID))
                {
                    this.OpenSpyingPopup();
                    return;
                }
                var dataQuery = new Dictionary<string, object>();
                dataQuery.Add("id", this.model.UnitID);
                HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.Board, dataQuery, true, false, false);
            }).AddTo(this.disposable);
            // The detail button and a long press on the weapon icon both open the weapon popup;
            // the icon value is dropped.
            Observable.Merge<UniRx.Unit>(new IObservable<UniRx.Unit>[]
            {
                this.view.OnDetail,
                from icon in this.view.OnLongPressIcon
                select UniRx.Unit.Default
            }).Subscribe(delegate (UniRx.Unit _)
            {
                this.OpenWeaponDetailPopup();
            }).AddTo(this.disposable);
            // The change-equipment button and a tap on the weapon icon both lead to the
            // equipment-change page.
            Observable.Merge<UniRx.Unit>(new IObservable<UniRx.Unit>[]
            {
                    this.view.OnChangeEquip,
                    from icon in this.view.OnClickIcon
                    select UniRx.Unit.Default
            }).Subscribe(delegate (UniRx.Unit _)
            {
                this.ToEquipChange();
            }).AddTo(this.disposable);
            this.view.OnDressChange.Subscribe(delegate (UniRx.Unit _)
            {
                this.OpenDressChangePopup();
            }).AddTo(this.disposable);
            this.view.OnSpineUnit.Subscribe(delegate (MenuSpineUnit unit)
            {
                unit.SwitchAnimation();
            }).AddTo(this.disposable);
            this.view.OnNextUnit.Subscribe(delegate (UniRx.Unit _)
            {
                this.Next();
            }).AddTo(this.disposable);
            this.view.OnPreviewUnit.Subscribe(delegate (UniRx.Unit _)
            {
                this.Preview();
            }).AddTo(this.disposable);
            (from pos in this.view.rpIntActiveViewCardCenterPos
             where pos != 0
             select pos).Subscribe(delegate (int pos)
             {
                 this.view.DebugSetDetail(this.model.UnitID, pos);
             }).AddTo(this.disposable);
        }

        private void Next()
        {
            // The model moves first, so the refresh inside Switch shows the new unit. At the end
            // of the list the model is unchanged, but Switch still runs and redraws the same unit
            // on the Status tab. The first callback raises the touch guard and resets to Status,
            // and the second lowers the guard.
            this.model.ChangeUnitNext();
            this.view.Switch(true, delegate
            {
                TouchGuard.Instance.Show();
                this.model.CurrentDetailType = DetailType.Status;
                this.UpdateView(this.model.CurrentDetailType);
            }, delegate
            {
                TouchGuard.Instance.Hide();
            });
        }

        private void Preview()
        {
            // Mirrors Next in the other direction; at position 0 the model stays put.
            this.model.ChangeUnitPreview();
            this.view.Switch(false, delegate
            {
                TouchGuard.Instance.Show();
                this.model.CurrentDetailType = DetailType.Status;
                this.UpdateView(this.model.CurrentDetailType);
            }, delegate
            {
                TouchGuard.Instance.Hide();
            });
        }

        private void UpdateModel(int unitId, IEnumerable<int> unitIds)
        {
            this.model.Update(unitId, unitIds);
        }

        /// <summary>
        /// 表示更新(UnitDetailModel更新に伴うリロード)
        /// </summary>
        /// <param name="firstView">先頭で表示するView(DetailType)</param>
        private void UpdateView(DetailType firstView)
        {
            this.view.ChangeContent(firstView);
            this.view.SetDetail(this.model);
            this.view.StatusView.SetView(this.model);
            this.view.SkillView.SetView(this.model.UnitID, this.model.UserUnit.JallalioBurstPowerupCount);
            this.view.EquipmentView.SetView(this.model, true);
            this.view.ProfileView.SetView(this.model);
            // The level-up button stays usable unless both level and rarity are at max. For
            // example, at max level but not max rarity it is enabled, and the handler then routes
            // to evolve.
            this.view.StatusView.SetInteractiveLevelUpButton(!this.model.UserUnit.IsLevelMax || !this.model.UserUnit.IsRarityMax);
            this.view.StatusView.SetUnlockBoardButton(Jallalio.Model.LockUnlock.IsUnlockBoard());
            this.view.StatusView.SetUnlockLevelupButton(Jallalio.Model.LockUnlock.IsUnlockLvup());
            // Button visibility follows the model's position; for a single-id list, both buttons
            // are hidden.
            this.view.SetActiveNextButton(this.model.IsCanNext);
            this.view.SetActivePreviewButton(this.model.IsCanPreview);
            this.view.Show();
            // Uses the same per-unit viewed-flag key as the overlay page, so either screen sets
            // it.
            string key = string.Format("Jallalio_UnitDetail_{0}", this.model.UnitID);
            if (PlayerPrefs.GetInt(key, 0) == 0)
            {
                PlayerPrefs.SetInt(key, 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// 武器詳細ポップアップを開く
        /// </summary>
        private void OpenWeaponDetailPopup()
        {
            WeaponDetailPopup weaponDetailPopup = WeaponDetailPopup.Instance;
            // The popup is a shared instance, so its callbacks are reassigned on each open. This
            // stops callbacks set by other screens from firing here. A completed lock refreshes
            // this page's equipment UI.
            weaponDetailPopup.SetData(this.model.UserUnit.EquipWeapon, true);
            weaponDetailPopup.SetDisplayButton(!this.model.UserUnit.IsEquipDefault, false);
            weaponDetailPopup.OnCompleteLock = delegate ()
            {
                this.view.EquipmentView.SetEquipmentUI(this.model, true);
            };
            weaponDetailPopup.OnCompleteSell = null;
            PopupManager.Open(weaponDetailPopup);
        }

        /// <summary>
        /// キャラクターステタ詳細ポップアップを開く
        /// </summary>
        private void OpenStatusDetailPopup()
        {
            // The popup and its confirm subscription are created once; each call only refreshes
            // the popup's data before opening it.
            if (this.statusDetailPopup == null)
            {
                this.statusDetailPopup = UnitStatusDetailPopup.Create();
                this.statusDetailPopup.OnConfirm.Subscribe(delegate (UniRx.Unit _)
                {
                    PopupManager.CloseLatest();
                }).AddTo(this.disposable);
            }
            this.statusDetailPopup.SetView(this.model.UserUnit);
            PopupManager.Open(this.statusDetailPopup);
        }

        /// <summary>
        /// 着せ替え変更用のポップアップを開く
        /// </summary>
        private void OpenDressChangePopup()
        {
            var dressData = Jallalio.Master.UnitEvolveCharacter.Get(this.model.UnitID);
            // A unit with no evolve-character entries gets no popup at all.
            if (dressData.Count == 0)
            {
                return;
            }

            // The popup and its handlers are created once. The handlers read this.model when they
            // fire, so they stay correct after the page switches to another unit.
            if (this.dressChangePopup == null)
            {
                this.dressChangePopup = DressChangePopup.Create();
                (this.dressChangePopup as DressChangePopup).OnClickContent.Subscribe(delegate (DressChangeContent select)
                {
                    (this.dressChangePopup as DressChangePopup).Contents.ForEach(delegate (DressChangeContent content)
                    {
                        // This gives radio-button behaviour: every side is cleared, the clicked
                        // side is selected, and its IsEvolve value is what OnDecide will report.
                        content.SetSelect(false);
                    });
                    select.SetSelect(true);
                    (this.dressChangePopup as DressChangePopup).IsSelectEvolve = select.IsEvolve;
                }).AddTo(this.disposable);
                (this.dressChangePopup as DressChangePopup).OnCancel.Subscribe(delegate (UniRx.Unit _)
                {
                    PopupManager.CloseLatest();
                }).AddTo(this.disposable);
                (this.dressChangePopup as DressChangePopup).OnDecide.Subscribe(delegate (bool isEvolve)
                {
                    // The API is called only when the choice differs from the saved avatar state;
                    // otherwise the popup just closes. Choosing the evolved look sends the rarity
                    // of the first master entry, and choosing the default look sends the unit's
                    // initial rarity.
                    if (this.model.UserUnit.IsAvatarChanged != isEvolve)
                    {
                        var dressData2 = Jallalio.Master.UnitEvolveCharacter.Get(this.model.UnitID);
                        if (dressData2.Count == 0)
                        {
                            return;
                        }
                        int defaultRarity = this.model.UserUnit.InitialRarity;
                        int evolveRarity = dressData2.ElementAt(0).rarity;
                        this.APIAvatarSave(this.model.UserUnit.UnitID, isEvolve ? evolveRarity : defaultRarity).Take(1).Subscribe(delegate (UniRx.Unit _)
                        {
                            PopupManager.CloseLatest();
                        }).AddTo(this.disposable);
                    }
                    else
                    {
                        PopupManager.CloseLatest();
                    }
                }).AddTo(this.disposable);
            }
            // The evolved look is shown as secret when no entry's rarity is at or below the unit's
            // current rarity. For example, with entries at rarity 5 and a current rarity of 3,
            // isSecret is true.
            bool isEvolvable = dressData.Exists(chara => chara.rarity <= this.model.UserUnit.CurrentRarity);
            bool isSecret = !isEvolvable;
            bool isChanged = this.model.UserUnit.IsAvatarChanged;
            (this.dressChangePopup as DressChangePopup).SetView(this.model.UserUnit, isChanged, isSecret);
            PopupManager.Open(this.dressChangePopup);
        }

        /// <summary>
        /// 編成されているユニットに関するポップアップを開く
        /// </summary>
        private void OpenSpyingPopup()
        {
            UICreator.OpenSimplePopup(WordManager.GetWord("msg_unit_is_spying"), Constants.BUTTON_CONFIRM);
        }

        /// <summary>
        /// キャラクターカードビューを開く
        /// </summary>
        private void OpenCardView()
        {
            if (this.cardPage == null)
            {
                this.cardPage = new UnitCardPage();
            }
            this.cardPage.Open(this.model.UnitID, (Rarity)this.model.UserUnit.Unit.rarity);
        }

        private void ToEquipChange()
        {
            if (JudgeCondition.JudgeSpying(this.model.UnitID))
            {
                this.OpenSpyingPopup();
                return;
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("unit_id", this.model.UserUnit.UnitID);
            HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.UnitEquipChange, dictionary, true, false, false);
        }

        private IObservable<UniRx.Unit> APIAvatarSave(int unit_id, int rarity)
        {
            // The loading indicator appears as soon as this method is called, before anything
            // subscribes.
            Loading.Instance.Show(LoadingType.Mini);
            return Observable.Create<UniRx.Unit>(delegate (IObserver<UniRx.Unit> observer)
            {
                return ((IObservable<RequestObject<ResponseChangeAvatar>>)(API.UnitChangeAvatar(unit_id, rarity))).Take(1)
                 .Subscribe(delegate (RequestObject<ResponseChangeAvatar> res)
                 {
                     // When the response arrives, the local user's units are updated before the
                     // view refresh, so UpdateView reads the new avatar state. The observer then
                     // gets one value and completes.
                     LocalUser.Instance.Update(res.Response.TUserUnitList);
                     Loading.Instance.Hide();
                     this.UpdateView(this.model.CurrentDetailType);
                     observer.OnNext(UniRx.Unit.Default);
                     observer.OnCompleted();
                 }).AddTo(this.disposable);
            });
        }

        public void Dispose()
        {
            if (this.disposable != null)
            {
                this.disposable.Dispose();
            }
            if (this.model != null)
            {
                this.model.Dispose();
            }
        }

        private UnitDetailModel model;

        private UnitDetailParentView view;

        private UnitStatusDetailPopup statusDetailPopup;

        private DressChangePopup dressChangePopup;

        private UnitCardPage cardPage;

        /// <summary>
        /// One composite lives for the whole page and collects subscriptions from Initialize, the
        /// lazily built popups and API calls.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
    }
}
