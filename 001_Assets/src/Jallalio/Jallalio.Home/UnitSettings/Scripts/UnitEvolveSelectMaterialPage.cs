/*
 * Drives the screen for evolving one unit. Open reads the unit ID, refreshes the model and view,
 * and wires the view's events the first time only. Pressing decide checks gold against the evolve
 * cost, then either confirms the spend or offers to cover the shortfall with crystal, and both
 * paths end in Execute. Execute runs the evolve request and the voice download together, then
 * builds the before and after result and changes to the result page. Subscriptions share one
 * CompositeDisposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Unit;
using Jallalio.Home;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveSelectMaterialPage : PageBase, IDisposable
	{
		public const string DATA_KEY_UNIT_ID = "unit_id";

		private UnitEvolveSelectMaterialView view;

		private UnitEvolveSelectMaterialModel model;

		private ConfirmEvolvePopup consumePopup;

		private CompositeDisposable disposable = new CompositeDisposable();

		public override PageType PageType => PageType.UnitEvolveSelectMaterial;

		public override void Open(Dictionary<string, object> data)
		{
			// If the key is missing or its value is not an int, the error is logged and Open
			// returns before the header, model or view are touched.
			int unitID = 0;
			try
			{
				unitID = (int)data["unit_id"];
			}
			catch (Exception ex)
			{
				Debug.LogError("error : " + ex.Message);
				return;
			}
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_unit_evolve"));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title | CommonHeaderPresenter.ElementFlag.Stamina | CommonHeaderPresenter.ElementFlag.Gold | CommonHeaderPresenter.ElementFlag.Crystal);
			// The model is refreshed before the view because UpdateView reads from it.
			UpdateModel(unitID);
			if (view == null)
			{
				view = UnitEvolveSelectMaterialView.Create();
				UpdateView();
				// Events are wired only when the view is first created, so reopening the page does
				// not add a second set of subscriptions.
				Initialize();
			}
			else
			{
				UpdateView();
			}
		}

		public override void Close(PageType destination)
		{
			view.Hide();
		}

		public override void RegisterToBackStack()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// The ID is stored under the key Open reads, so going back reopens this same unit.
			dictionary.Add("unit_id", model.UnitID);
			BackManager.Register(PageType, dictionary);
		}

		public override IObservable<bool> IsTransition()
		{
			if (LockUnlock.IsUnlockLvup())
			{
				return base.IsTransition();
			}
			// When the feature is locked, a popup is shown and returning false refuses the page
			// change.
			LockUnlock.OpenLockedPopup(10100002);
			return Observable.Return<bool>(false);
		}

		private void Initialize()
		{
			disposable.Add(view.OnDecide.Subscribe(delegate
			{
				// If the player has at least model.Coin gold, the consume popup opens; otherwise
				// the deficit popup opens.
				JudgeCondition.JudgeHaveResource(new ResourcePair(ResourceType.Gold, 0, model.Coin, 0), delegate
				{
					OpenConsumePopup();
				}, delegate
				{
					OpenFillDeficitPopup();
				});
			}));
			disposable.Add(view.OnSpineUnit.Subscribe(delegate(MenuSpineUnit unit)
			{
				unit.SwitchAnimation();
			}));
		}

		private void Execute(bool isExchangeCrystal)
		{
			PopupManager.CloseLatest();
			Loading.Instance.Show(LoadingType.Mini);
			// Zip emits only after both the evolve call and the cue sheet download have each
			// emitted. The evolve voice therefore plays after its sheet is registered and after
			// the server result is stored.
			disposable.Add(Observable.Zip<Unit>(new IObservable<Unit>[2]
				{
					ApiExecuteEvolve(isExchangeCrystal),
					DownloadVoice(model.CharacterID)
				}).Subscribe(delegate
			{
				Loading.Instance.Hide();
				SoundManager.Instance.PlayVoice(CueName.GetEvolve(model.CharacterID));
				TransitionResult();
			}));
		}

		private void OpenConsumePopup()
		{
			consumePopup = null;
			consumePopup = ConfirmEvolvePopup.Create();
			consumePopup.SetData(model.UnitID, Constants.BUTTON_YES, Constants.BUTTON_NO, delegate
			{
				Execute(false);
			}, delegate
			{
				PopupManager.CloseLatest();
			});
			consumePopup.SetDataCurrency(model.EvolveInfo);
			// The popup gets the gold held, the gold left after paying, and the cost; for example,
			// 1000 held and a cost of 300 show 700 left.
			consumePopup.SetConfirmConsume(model.PossessionCoin, model.PossessionCoin - model.Coin, model.Coin);
			PopupManager.Open(consumePopup);
		}

		private void OpenFillDeficitPopup()
		{
			FillDeficitModel fillDeficitModel = new FillDeficitModel(model.Coin);
			ConfirmFillDeficitPopup.SetData(fillDeficitModel, delegate
			{
				JudgeExchangeCrystal(fillDeficitModel);
			}, PopupManager.CloseLatest);
			PopupManager.Open(ConfirmFillDeficitPopup.Instance);
		}

		private void JudgeExchangeCrystal(FillDeficitModel fillDeficit)
		{
			// If the crystal check passes, Execute runs with isExchangeCrystal set to true.
			JudgeCondition.JudgeHaveResource(new ResourcePair(ResourceType.Crystal, 3, fillDeficit.NeedCrystal, 0), delegate
			{
				Execute(true);
			}, PopupManager.CloseLatest);
		}

		private IObservable<Unit> ApiExecuteEvolve(bool isExchangeCrystal)
		{
			// Take(1) keeps a single response. Local resources are updated before the signal, so
			// the result page reads fresh data, and AddTo lets Dispose drop a pending request.
			return Observable.Create<Unit>((IObserver<Unit> observer) => API.UnitEvolve(model.UnitID, isExchangeCrystal).Take(1).Subscribe(delegate(RequestObject<ResponseEvolve> res)
			{
				LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
				observer.OnNext(Unit.Default);
				observer.OnCompleted();
			}).AddTo(disposable));
		}

		private IObservable<Unit> DownloadVoice(int characterId)
		{
			return SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetEvolve(characterId)).AsSingleUnitObservable();
		}

		private void TransitionResult()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			UnitEvolveResultModel unitEvolveResultModel = new UnitEvolveResultModel(model.UnitID);
			Dictionary<int, UnitEvolve> dictionary2 = UnitEvolve.Get(model.UserUnit.Unit.evolve_group_id);
			int currentRarity = LocalUser.Instance.FindUnit(model.UnitID).CurrentRarity;
			// Rarity is read after the evolve response, so the current value is the new rarity and
			// the value one lower is the old one. For example, rarity 4 gives 3 before and 4
			// after, and the levels come from the max_level of entries 3 and 4 in the evolve
			// group. Both entries must exist in the dictionary.
			int num = currentRarity - 1;
			int num2 = dictionary2[currentRarity].max_level;
			int num3 = dictionary2[num].max_level;
			unitEvolveResultModel.Update(num3, num2, num, currentRarity);
			dictionary.Add("evolve_result", unitEvolveResultModel);
			HomePresenter.Instance.ChangePage(PageType.UnitEvolveResult, dictionary);
		}

		private void UpdateModel(int unitID)
		{
			if (model == null)
			{
				model = new UnitEvolveSelectMaterialModel(unitID);
			}
			else
			{
				model.Update(unitID);
			}
		}

		private void UpdateView()
		{
			view.SetView(model);
			view.Show();
		}

		public void Dispose()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
