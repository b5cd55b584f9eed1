/*
 * Drives the screen where the player picks experience materials to level up a unit. The page keeps
 * a single view and model across openings. Reactive subscriptions made once in Initialize update
 * the icons, gold and buttons as the model's level-up simulation changes. InitializeEveryTime
 * rebuilds the level, remaining-exp and gauge bindings on each Open. Deciding runs a gold check,
 * then a confirm or deficit popup, then the level-up request. That request and the voice download
 * run together, and the page moves to the result page once both finish.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.UnitSettings;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using Spy.Common;
using Spy.Unit;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
    public class UnitLvupSelectMaterialPage : PageBase, System.IDisposable
    {
        /// <summary>
        /// Key under which Open, RegisterToBackStack and TransitionResult pass the unit id between
        /// pages.
        /// </summary>
        public const string DATA_KEY_UNIT_ID = "unit_id";

        /// <summary>
        /// Holds only the bindings made in InitializeEveryTime; it is disposed and replaced on
        /// every Open.
        /// </summary>
        private UniRx.CompositeDisposable everyTimeDisposable = new UniRx.CompositeDisposable();
        /// <summary>
        /// Holds the subscriptions made once for the page's lifetime, including popup and request
        /// subscriptions; it is released in Dispose.
        /// </summary>
        private UniRx.CompositeDisposable disposable = new UniRx.CompositeDisposable();

        UnitLvupSelectMaterialView view;
        UnitLvupSelectMaterialModel model;

        ConfirmLvupPopup consumePopup;

        ConfirmEvolveMaterialPopup confirmEvolveMaterialPopup;
        ItemDetailPopup itemDetailPopup;

        public override PageType PageType
        {
            get { return PageType.UnitLvupSelectMaterial; }
        }

        public override void Open(Dictionary<string, object> data)
        {
            // A missing key or a value that is not a boxed int throws here, and Open logs it and
            // returns without touching the header, model or view.
            int unit_id = 0;
            try
            {
                unit_id = (int)data[DATA_KEY_UNIT_ID];
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("error : " + ex.Message);
                return;
            }


            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_unit_lvup"));
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title |
                CommonHeaderPresenter.ElementFlag.Stamina | CommonHeaderPresenter.ElementFlag.Gold | CommonHeaderPresenter.ElementFlag.Crystal);

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.UnitLvupSelectMaterialPage, true);

            // The model must be ready before the first SetView and before any bindings read
            // model.SimulateLvup.
            UpdateModel(unit_id);

            // The view and the one-time subscriptions are created only on the first Open, so
            // reopening the page does not stack duplicate handlers on the view's events.
            if (null == view)
            {
                view = UnitLvupSelectMaterialView.Create();
                view.SetView(model);
                Initialize();
            }

            InitializeEveryTime();

            UpdateView();
        }

        public override void Close(PageType destination)
        {
            view.Hide();
        }

        public override void RegisterToBackStack()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Stores the current unit id so that going back reopens this page for the same unit
            // through Open.
            dict.Add(DATA_KEY_UNIT_ID, model.UnitID);
            BackManager.Register(PageType, dict);
        }

        public override System.IObservable<bool> IsTransition()
        {
            // Blocks entry while unit level-up is still locked, showing the locked popup and
            // emitting false instead of the base transition result.
            if (LockUnlock.IsUnlockLvup())
            {
                return base.IsTransition();
            }

            LockUnlock.OpenLockedPopup((int)UnlockPointType_Enum.UnitLvup);

            return Observable.Return(false);
        }

        void InitializeEveryTime()
        {
            if (null != everyTimeDisposable)
            {
                everyTimeDisposable.Dispose();
            }

            everyTimeDisposable = new CompositeDisposable();

            // Writes the current values straight away, so the text and gauge are correct before
            // the Lerp-wrapped streams below push any update.
            view.RemainExpText.text = string.Format("{0}", model.SimulateLvup.SimulateRemainExp.Value);

            view.Gauge.CurrentValue.Value = model.SimulateLvup.SimulateTotalExp.Value;

            model.SimulateLvup.SimulateLevel.Subscribe((int level) =>
            {
                view.LevelText.text = level.ToString();

                // Emerald marks a simulated level above the unit's real level, and grey marks no
                // gain.
                view.LevelText.color = (model.UserUnit.Level < level) ? ColorExtensions.Emerald : ColorExtensions.CharcoalGrey;

                Jallalio.Model.Parameter before = model.UserUnit.BaseParameter;
                // Compares the unit's current base parameters with those computed for the
                // simulated level, so the status panel previews the gain.
                Jallalio.Model.Parameter after = Calculator.UnitParameterByLevel(model.UnitID, level);

                view.AfterStatusContent.SetViewAndTextColor(before, after);

            }).AddTo(everyTimeDisposable);

            model.SimulateLvup.SimulateRemainExp.Lerp(0.2f).SubscribeToText(view.RemainExpText, (int value) =>
            {
                return string.Format("{0}", value);
            }).AddTo(everyTimeDisposable);

            model.SimulateLvup.SimulateTotalExp.Lerp(0.2f).Subscribe((int value) =>
            {
                view.Gauge.CurrentValue.Value = value;

            }).AddTo(everyTimeDisposable);
        }

        void Initialize()
        {
            model.SimulateUseItem.ItemUseModelList.Values.ForEach((ItemUseModel itemModel) =>
            {
                // Re-evaluates an item's icon whenever either its owned count or its use count
                // changes.
                var combine = itemModel.Possession.CombineLatest(itemModel.Use, (int posses, int use) =>
                {
                    return new { posses, use };
                });
                combine.Subscribe((data) =>
                {
                    bool isExpMax = model.SimulateLvup.IsExpMax.Value;
                    // Ten is the most materials that can be selected at once; the same limit
                    // appears in OnSelect and Auto.
                    bool isCountMax = model.SimulateLvup.SelectMaterialCount.Value >= 10;

                    var icon = view.icons.Find(icon2 => icon2.ItemID == itemModel.ID);
                    var afterAmount = itemModel.AvailableCount;

                    icon.UpdateAmount(afterAmount);
                    // An icon stays tappable only while exp is not capped, fewer than ten
                    // materials are chosen, and copies of the item remain available.
                    icon.Interactable(!isExpMax && !isCountMax && (afterAmount > 0));
                }).AddTo(disposable);
            });

            model.SimulateLvup.NeedGold.Subscribe((int gold) =>
            {
                view.SetGold(gold);
            }).AddTo(disposable);

            model.SimulateLvup.SelectMaterialCount.Select(count => count > 0).Subscribe((bool interactable) =>
            {
                view.DecideButton.interactable = interactable;
                view.DeselectButton.interactable = interactable;
            }).AddTo(disposable);

            // When the selection limit or the exp cap changes, every icon is re-evaluated and Auto
            // is disabled if either limit is reached.
            model.SimulateLvup.SelectMaterialCount.Select(count => count >= 10).CombineLatest(model.SimulateLvup.IsExpMax, (isCountMax, isExpMax) =>
            {
                return new { isCountMax, isExpMax };
            }).Subscribe((data) =>
            {
                bool isCountMax = data.isCountMax;
                bool isExpMax = data.isExpMax;

                model.SimulateUseItem.ItemUseModelList.Values.ForEach((ItemUseModel item) =>
                {
                    var icon = view.icons.Find(icon2 => icon2.ItemID == item.ID);
                    var afterAmount = item.AvailableCount;

                    icon.Interactable(!isExpMax && !isCountMax && (afterAmount > 0));
                });

                bool isButtonNotInteractable = isExpMax || isCountMax;
                view.AutoButton.interactable = !isButtonNotInteractable;
            }).AddTo(disposable);

            view.OnAuto.Subscribe((_) =>
            {
                Auto();
            }).AddTo(disposable);

            // These filters guard the limits again, so a tap that arrives while an icon is still
            // enabled cannot push past ten materials or past max exp.
            view.OnSelect
                .Where(_ => model.SimulateLvup.SelectMaterialCount.Value < 10)
                .Where(icon => !model.SimulateLvup.IsExpMax.Value)
                .Subscribe((ItemIcon icon) =>
                {
                    var itemID = icon.ItemID;
                    SetMaterial(itemID);
                }).AddTo(disposable);

            // Removal has to be undone in the exp simulation, in the item-use counts and in the
            // view alike, or they drift apart.
            view.OnRemove.Subscribe((icon) =>
            {
                var itemID = icon.ItemID;
                model.SimulateLvup.RemoveMaterial(itemID);
                model.SimulateUseItem.Remove(itemID);
                view.RemoveMaterial(icon);
            }).AddTo(disposable);

            view.OnDeselect.Subscribe(_ =>
            {
                view.SelectReset();
                model.SimulateLvup.ClearMaterial();
                model.SimulateUseItem.Clear();
            }).AddTo(disposable);

            view.OnDecide.Subscribe(_ =>
            {
                // Checks gold against the simulated cost, with OpenConsumePopup and
                // OpenFillDeficitPopup passed as the two outcomes of the check.
                JudgeCondition.JudgeHaveResource(
                    new ResourcePair(ResourceType.Gold, 0, model.SimulateLvup.NeedGold.Value, 0),
                    OpenConsumePopup, OpenFillDeficitPopup);
            }).AddTo(disposable);


            view.OnSpineUnit.Subscribe((unit) =>
            {
                unit.SwitchAnimation();
            }).AddTo(disposable);
            view.OnEvolveConfirm.Subscribe((_) =>
            {
                OpenEvolveConfirmPopup();
            }).AddTo(disposable);
        }

        private void OpenConsumePopup()
        {
            consumePopup = null;
            consumePopup = ConfirmLvupPopup.Create();
            consumePopup.SetData(model.UnitID, Constants.BUTTON_YES, Constants.BUTTON_NO,
                () =>
                {
                    Execute(false);
                }, () =>
                {
                    PopupManager.CloseLatest();
                });


            // The confirm popup lists the item ids of the icons the view holds as selected,
            // together with current gold, the needed gold and the unit's style.
            IEnumerable<int> materials = view.SelectedMaterialIcons.Select(icon => icon.ItemID);
            consumePopup.SetDataCurrency(materials, LocalUser.Instance.Gold.Value, model.SimulateLvup.NeedGold.Value, model.UserUnit.Style);
            PopupManager.Open(consumePopup);
        }

        private void Execute(bool isExchangeCrystal)
        {
            // Closes the confirm or deficit popup before the request starts and shows the mini
            // loading indicator until the result arrives.
            PopupManager.CloseLatest();
            Loading.Instance.Show(LoadingType.Mini);

            // Both levels are captured before the request, so the result page gets the level from
            // before the server change and isLvup compares it with the simulated one.
            int beforeLv = model.UserUnit.LvExp.Level;
            int afterLv = model.SimulateLvup.SimulateLevel.Value;

            ApiExecuteLvup(isExchangeCrystal)
            .Zip(DownloadVoice(model.CharacterID), (result, _) => result)
            .Subscribe((result) =>
            {
                Loading.Instance.Hide();

                bool isLvup = beforeLv < afterLv;

                SoundManager.Instance.PlayVoice(CueName.GetLvUp(model.CharacterID, isLvup), true);

                int addedExp = model.SimulateLvup.SimulateAddExp.Value;
                TransitionResult(isLvup, beforeLv, addedExp, result);
            }).AddTo(disposable);
        }

        private void OpenFillDeficitPopup()
        {
            // The deficit model is built from the gold still needed, and JudgeExchangeCrystal
            // reads its NeedCrystal.
            FillDeficitModel fillDeficit = new FillDeficitModel(model.SimulateLvup.NeedGold.Value);
            ConfirmFillDeficitPopup.SetData(fillDeficit, () => JudgeExchangeCrystal(fillDeficit), PopupManager.CloseLatest);
            PopupManager.Open(ConfirmFillDeficitPopup.Instance);
        }

        private void JudgeExchangeCrystal(FillDeficitModel fillDeficit)
        {
            // If enough crystal is held, the level-up is sent with crystal exchange enabled;
            // otherwise the popup is just closed.
            JudgeCondition.JudgeHaveResource(
                new ResourcePair(ResourceType.Crystal, 3, fillDeficit.NeedCrystal, 0),
                () => Execute(true),
                PopupManager.CloseLatest);
        }

        private void OpenEvolveConfirmPopup()
        {
            if (confirmEvolveMaterialPopup == null)
            {
                confirmEvolveMaterialPopup = ConfirmEvolveMaterialPopup.Create();
            }

            // Each tuple holds the material item id, the amount required and the amount owned,
            // with 0 owned when the player's evolve-material list has no entry for that id.
            System.Tuple<int, int, int>[] evolveInfo = new System.Tuple<int, int, int>[model.UserUnit.evolve.materials.Length];
            model.UserUnit.evolve.materials.ForEachWithIncr((int i, ItemModel mat) =>
            {
                ItemModel ownedItem = null;
                LocalUser.Instance.ItemEvolveMaterial.TryGetValue(mat.id, out ownedItem);
                int ownedAmount = ownedItem != null ? ownedItem.amount : 0;

                evolveInfo[i] = new System.Tuple<int, int, int>(mat.id, mat.amount, ownedAmount);
            });

            confirmEvolveMaterialPopup.SetDataMaterial(evolveInfo, OpenItemPopup);

            PopupManager.Open(confirmEvolveMaterialPopup);
        }

        private void OpenItemPopup(int itemId)
        {
            // The popup and its close subscription are created only once, so repeated taps reuse
            // it instead of adding more handlers that would close several popups.
            if (null == itemDetailPopup)
            {
                itemDetailPopup = ItemDetailPopup.Create();

                Observable.Merge(itemDetailPopup.OnClickClose, itemDetailPopup.OnClickConfirm)
                    .Subscribe(_ => PopupManager.CloseLatest())
                    .AddTo(disposable);
            }

            ItemModel targetItemModel = LocalUser.Instance.FindOrCreateItem(itemId);
            itemDetailPopup.SetData(targetItemModel);
            PopupManager.Open(itemDetailPopup);
        }

        private void Auto()
        {
            int unitStyle = model.UserUnit.Style;
            // Each pass adds at most one material, so a single Auto press fills up to ten slots
            // and stops early at the selection limit, at max exp, or when no items are left.
            for (int i = 0; i < 10; i++)
            {
                if (model.SimulateLvup.SelectMaterialCount.Value >= 10)
                {
                    return;
                }

                if (model.SimulateLvup.IsExpMax.Value)
                {
                    return;
                }

                IEnumerable<ItemUseModel> itemUseModels =
                    from kvp in model.SimulateUseItem.ItemUseModelList where kvp.Value.AvailableCount > 0 select kvp.Value;

                if (itemUseModels.IsNullOrNotAny()) { return; }

                // Each orderby here starts a new stable sort, so the last clause is the primary
                // key. Items are ranked by exp for this unit, highest first. Ties then go to
                // matching style, then to style other than 99, then to lower style.
                itemUseModels =
                 from item in itemUseModels
                 orderby item.ItemUnitExp.effective_style ascending
                 orderby item.ItemUnitExp.effective_style == 99 ascending
                 orderby item.ItemUnitExp.effective_style == unitStyle descending
                 orderby item.AddExpWithStyle(unitStyle) descending
                 select item;


                int remain_to_max = model.SimulateLvup.MaxLevelExp - model.SimulateLvup.SimulateTotalExp.Value;
                var bestItem = itemUseModels.First();

                // If even the best item covers the exp still missing, the code picks the smallest
                // item that alone reaches max. For example, with 300 missing and items giving 500
                // (matching style), 400 (style 99) and 350 (another style), the 500 item is
                // chosen. A matching style is preferred over 99, and 99 over any other style.
                if (remain_to_max <= bestItem.AddExpWithStyle(unitStyle))
                {
                    itemUseModels = itemUseModels.Where(item => item.AddExpWithStyle(unitStyle) >= remain_to_max);
                    var itemsWhichStyleEqualTo = itemUseModels.Where(item => item.ItemUnitExp.effective_style == unitStyle);
                    if (!itemsWhichStyleEqualTo.IsNullOrNotAny())
                    {
                        var styleMatch = itemsWhichStyleEqualTo.OrderBy(item => item.AddExpWithStyle(unitStyle)).First();
                        SetMaterial(styleMatch.ID);
                        continue;
                    }

                    var itemsWhichStyle99 = itemUseModels.Where(item => item.ItemUnitExp.effective_style == 99);
                    if (!itemsWhichStyle99.IsNullOrNotAny())
                    {
                        var commonMatch = itemsWhichStyle99.OrderBy(item => item.AddExpWithStyle(unitStyle)).First();
                        SetMaterial(commonMatch.ID);
                        continue;
                    }

                    // Reached only when no item that reaches max has a matching style or style 99;
                    // the primary key is the lowest exp, with lower style breaking ties.
                    var bestChoose1 = (from item in itemUseModels
                                       orderby item.ItemUnitExp.effective_style ascending
                                       orderby item.AddExpWithStyle(unitStyle) ascending
                                       select item).First();
                    SetMaterial(bestChoose1.ID);
                    continue;
                }

                // Far from max, the highest-ranked item is added, since it gives the most exp for
                // this unit.
                SetMaterial(bestItem.ID);
            }
        }

        void SetMaterial(int id)
        {
            // Adding must update the exp simulation, the item-use counts and the view together,
            // just as removal does in OnRemove.
            model.SimulateLvup.AddMaterial(id);
            model.SimulateUseItem.Add(id);
            view.AddMaterial(id, model.UserUnit.Style);
        }

        System.IObservable<UpdateResourceResult> ApiExecuteLvup(bool isExchangeCrystal)
        {
            // Wraps the level-up request so that only its first response is emitted as an
            // UpdateResourceResult, followed by completion. The inner subscription is also tied to
            // the page's disposable.
            return Observable.Create<UpdateResourceResult>(observer =>
            {
                return
                API.UnitLevelup(model.UnitID, model.SimulateLvup.SelectMaterials.ToArray(), isExchangeCrystal)
                .Take(1)
                .Subscribe((RequestObject<ResponseLevelup> res) =>
                {
                    observer.OnNext(res.Response.UpdateResourceResult);
                    observer.OnCompleted();
                })
                .AddTo(disposable);
            });
        }

        System.IObservable<UniRx.Unit> DownloadVoice(int characterId)
        {
            return
                SoundManager.Instance
                .DownLoadAndRegisterCueSheet(CueSheetName.GetLvUp(characterId), false)
                .AsSingleUnitObservable();
        }

        void TransitionResult(bool isLvup, int beforeLv, int addExp, UpdateResourceResult resultReponse)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            // The result page reads these keys, including the server's resource result under
            // clear_response.
            parameter.Add(DATA_KEY_UNIT_ID, model.UserUnit.UnitID);
            parameter.Add("is_lvup", isLvup);
            parameter.Add("before_lv", beforeLv);
            parameter.Add("add_exp", addExp);
            parameter.Add("clear_response", resultReponse);

            HomePresenter.Instance.ChangePage(PageType.UnitLvupResult, parameter, true, false, false);
        }

        void UpdateModel(int unitID)
        {
            if (null == model)
            {
                // The model is built once and afterwards only updated, so subscriptions made
                // against it in Initialize stay attached.
                model = new UnitLvupSelectMaterialModel(unitID);
            }
            else
            {
                model.Update(unitID);
            }
        }

        void UpdateView()
        {
            // The view is refreshed from the model on every Open, after InitializeEveryTime has
            // rebound the level and exp displays.
            view.SetView(model);
            view.Show();
        }

        public void Dispose()
        {
            if (null != disposable)
            {
                disposable.Dispose();
            }

            if (null != model)
            {
                model.Dispose();
            }

            // The Unity object check skips the destroy when the view was never created or has
            // already been destroyed.
            if (view)
            {
                GameObject.Destroy(view.gameObject);
            }
        }
    }
}
