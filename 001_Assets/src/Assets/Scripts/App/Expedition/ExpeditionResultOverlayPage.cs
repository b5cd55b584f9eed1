/*
 * Shows the result of a finished expedition and animates its rewards. Open builds the view and
 * shows both assigned units. It starts a level-up simulation for each unit and drives it with a
 * lerp from zero to the expedition's unit experience. It also lists the rewards, plays a sound
 * and, after one second, applies the server's resource update. Every subscription goes into one
 * CompositeDisposable, which Dispose empties and replaces. Close runs the caller's callback and
 * hides the view but leaves disposal to Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.Expedition.UI;
using Jallalio.UI; using Jallalio.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Expedition
{
	using Set = Spy.Spy.ResponseClear.Types;

	/// <summary>
	/// 任務
	/// </summary>
	public class ExpeditionResultOverlayPage : OverlayPageBase, IDisposable
	{
		/// <summary>
		/// Seconds each experience lerp takes to run from zero to the full gained amount.
		/// </summary>
		const float LerpTime = 1.0f;

		/// <summary>
		/// Holds every subscription made by Open and SetLvExp; Dispose disposes it and installs a
		/// fresh one so the page can be opened again.
		/// </summary>
		private CompositeDisposable disposable = new CompositeDisposable();
		private ExpeditionResultOverlayView view;

		public ExpeditionResultOverlayPage()
		{
		}

		Action OnCloseAction { get; set; }

		/// <summary>
		/// Open expects both the main and sub unit IDs to resolve to units, since both results are
		/// dereferenced without a null check.
		/// </summary>
		public void Open(UserSpyModel userSpyModel, Spy.Spy.ResponseClear clear, Action onClose)
		{
			OnOpen();
			OnCloseAction = onClose;

			view = ExpeditionResultOverlayView.Create();
			view.SetView(userSpyModel);

			var unit2 = LocalUser.Instance.FindUnit(userSpyModel.UnitID);
			var subUnit2 = LocalUser.Instance.FindUnit(userSpyModel.SubUnitID);

			view.SetUnits(unit2, subUnit2);


			var sim1 = new SimulateLvup(unit2);
			var sim2 = new SimulateLvup(subUnit2);

			// Each gauge is bound to its own simulation, and the starting level is kept so later
			// levels can be compared against it.
			SetLvExp(sim1, unit2.Level, view.LvExpUnit1);
			SetLvExp(sim2, subUnit2.Level, view.LvExpUnit2);

			// 内部計算
			var addExp = Jallalio.Master.Spy.Get(userSpyModel.SpyID).unit_exp;
			var max = unit2.LvExp.TotalExpSectionsByMaxLevel.Max();
			var add = unit2.LvExp.Exp;
			// The shown gain is capped at the experience left before max level. For example,
			// addExp 500, max 10000 and current 9800 give Min(500, 200) = 200. The lerps below
			// still run to the uncapped addExp.
			var unit_add = Mathf.Min(addExp, max - add);
			view.SetAddExpUnit1(unit_add);

			var max2 = subUnit2.LvExp.TotalExpSectionsByMaxLevel.Max();
			var add2 = subUnit2.LvExp.Exp;
			var sub_add = Mathf.Min(addExp, max2 - add2);
			view.SetAddExpUnit2(sub_add);

			// Each unit gets its own lerp stream, and every emitted value is handed to that unit's
			// simulation.
			Observable.Lerp(0, addExp, LerpTime).Subscribe(exp =>
				{
					sim1.UpdateAddExp(exp);
				}).AddTo(disposable);


			Observable.Lerp(0, addExp, LerpTime).Subscribe(exp =>
				{
					sim2.UpdateAddExp(exp);
				}).AddTo(disposable);

			// 報酬獲得
			var rewards = new List<ResourcePair>();
			var success = false;

			clear.SpyRewardList.ForEach(r =>
				{
					// Rewards with a zero or negative amount are dropped before display.
					if (r.Amount > 0)
					{
						var pair = new ResourcePair((ResourceType)r.ResourceType, r.ResourceId, r.Amount, r.ResourceValueId);
						rewards.Add(pair);
					}
				});
			success = clear.IsGreatSuccess;
			view.SetReward(rewards);
			view.SetSuccess(success);

			SoundManager.Instance.PlaySE("Complete");

			// The local resource totals are updated one second after opening rather than at once.
			Observable.Timer(TimeSpan.FromSeconds(1)).Take(1).Subscribe(_ =>
					{
						LocalUser.Instance.UpdateResource(clear.UpdateResourceResult);
					})
					.AddTo(disposable);

			// A click anywhere the view exposes closes the page.
			view.OnClick.Subscribe(_ =>
				{
					Close();
				}).AddTo(disposable);
		}

		/// <summary>
		/// The callback runs before the view is hidden. Subscriptions stay alive until Dispose is
		/// called.
		/// </summary>
		public void Close()
		{
			OnClose();

			if (OnCloseAction != null)
				OnCloseAction();

			view.Hide();
		}


		/// <summary>
		/// Fills the text and gauge at once from the simulation's current values, then keeps them
		/// in sync through subscriptions held in the shared disposable.
		/// </summary>
		private void SetLvExp(SimulateLvup simulateLvup, int startLv, UnitSettings.LvExpContentUI contentUI)
		{
		contentUI.TextRemainExpValue.text = string.Format("{0}", simulateLvup.SimulateRemainExp.Value);
		contentUI.Gauge.CurrentValue.Value = simulateLvup.SimulateTotalExp.Value;

		simulateLvup.SimulateLevel
			.Subscribe(level =>{
			contentUI.TextLevel.text = level.ToString();
			// A level above the starting level turns the text emerald and plays the level-up
			// effect on every such emission, not only the first.
			contentUI.TextLevel.color = startLv < level ? ColorExtensions.Emerald : ColorExtensions.CharcoalGrey;

			if (startLv < level)
				{
				contentUI.LvupEffect();
				}

			}).AddTo(disposable);

		simulateLvup.SimulateRemainExp.SubscribeToText(contentUI.TextRemainExpValue
			, value => string.Format("{0}", value)).AddTo(disposable);


			simulateLvup.SimulateTotalExp.Subscribe(value =>
				{
					contentUI.Gauge.CurrentValue.Value = value;
				}).AddTo(disposable);
		}

		public void Dispose()
		{
			if(disposable != null)
			{
				disposable.Dispose();
			}
			// Replaced after disposal because a disposed CompositeDisposable cannot take new
			// subscriptions.
			disposable = new CompositeDisposable();
		}
	}
}
