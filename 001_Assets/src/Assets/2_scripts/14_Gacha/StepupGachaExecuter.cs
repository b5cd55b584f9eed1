/*
 * Carries a step-up gacha draw from the button press to the effect page. TryExecute checks the
 * period, the loop limit and resources, in that order. On success it shows a confirm popup;
 * otherwise it shows a popup for the first check that failed. Confirming checks the period again,
 * then ExecuteGachaCore calls the draw API while touches are blocked and the header and menu are
 * hidden. The response updates local resources and the gacha model provider, and the result,
 * together with the unit ids owned before the draw, goes to the effect page. Execute is the
 * base-class entry point and casts to the step-up types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spy.Gacha;
using Jallalio.Home.Gacha.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
	public class StepupGachaExecuter : GachaExecuterBase
	{
		public void TryExecute(StepupGachaModel gacha, StepupGachaDetailModel detail)
		{
			CanNotExecuteReason reason;
			if (this.IsPossibleGachaExecute(gacha, detail, out reason))
			{
				this.ShowConfirmPopup(gacha, detail);
			}
			else
			{
				this.HandleCanNotExecuteReason(gacha, detail, reason);
			}
		}

		/// <summary>
		/// The checks run in order and the first failure decides the reason. For example, a gacha
		/// that is out of term and unaffordable reports OutOfTerm.
		/// </summary>
		private bool IsPossibleGachaExecute(StepupGachaModel gacha, StepupGachaDetailModel detail, out CanNotExecuteReason reason)
		{
			if (!TimeEx.IsWithInPeriod(gacha.StartAt, gacha.EndAt))
			{
				reason = CanNotExecuteReason.OutOfTerm;
				return false;
			}

			// The limit is reached once the loop count reaches MaxLoop. For example, MaxLoop 3
			// with UserLoopCount 3 blocks the draw, while a null MaxLoop never blocks.
			if (gacha.MaxLoop != null && gacha.MaxLoop <= gacha.UserLoopCount)
			{
				reason = CanNotExecuteReason.ReachedExecuteCountLimit;
				return false;
			}

			if (!this.IsEnoughResource(detail.NeedResource))
			{
				reason = CanNotExecuteReason.NotEnoughResource;
				return false;
			}

			reason = CanNotExecuteReason.None;
			return true;
		}

		private void HandleCanNotExecuteReason(StepupGachaModel gacha, StepupGachaDetailModel detail, CanNotExecuteReason reason)
		{
			switch (reason)
			{
				case CanNotExecuteReason.NotEnoughResource:
					// Only a Gold cost passes a callback, which opens the fill-deficit popup for
					// this gacha and step.
					if (detail.NeedResource.resource_type != ResourceType.Gold)
					{
						JudgeCondition.JudgeHaveResource(detail.NeedResource, null, null);
						return;
					}
					JudgeCondition.JudgeHaveResource(detail.NeedResource, null, delegate
					{
						this.OpenFillDeficitPopup(gacha, detail);
					});
					return;
				case CanNotExecuteReason.ReachedTodayExecuteCountLimit:
					{
						string word = WordManager.GetWord("gacha_msg_limit_over_1");
						this.CanNotExecutePopup.SetData(Constants.BUTTON_CONFIRM, word, Constants.BUTTON_OK, delegate ()
						{
							PopupManager.CloseLatest();
						});
						PopupManager.Open(this.CanNotExecutePopup);
						return;
					}
				case CanNotExecuteReason.ReachedExecuteCountLimit:
					{
						string word2 = WordManager.GetWord("gacha_msg_limit_over_2");
						this.CanNotExecutePopup.SetData(Constants.BUTTON_CONFIRM, word2, Constants.BUTTON_OK, delegate ()
						{
							PopupManager.CloseLatest();
						});
						PopupManager.Open(this.CanNotExecutePopup);
						return;
					}
				// Out of term closes every popup and returns to the top page, because the gacha
				// can no longer be drawn.
				case CanNotExecuteReason.OutOfTerm:
					{
						string word3 = WordManager.GetWord("msg_out_of_term");
						this.CanNotExecutePopup.SetData(Constants.BUTTON_CONFIRM, word3, Constants.BUTTON_OK, delegate ()
						{
							PopupManager.CloseAll();
							HomePresenter.Instance.ChangePage(PageType.Top, null, true, false, false);
						});
						PopupManager.Open(this.CanNotExecutePopup);
						return;
					}
			}
		}

		private void ShowConfirmPopup(StepupGachaModel gacha, StepupGachaDetailModel detail)
		{
			// The argument positions 0 to 5 must match the placeholders in the
			// gacha_msg_execute_confirm text.
			int resource = this.HasResourceCount(detail.NeedResource);
			string name = detail.NeedResource.resource_type.GetString();
			string arg = detail.NeedResource.amount.ToString();
			string gacha_name = gacha.Name;
			int draw_num = detail.DrawCount;
			int has_resource = resource;
			string amountUnitString = ResourceName.GetAmountUnitString(detail.NeedResource.resource_type, detail.NeedResource.resource_id);
			string word = WordManager.GetWord("gacha_msg_execute_confirm");
			string text = string.Format(word, new object[]
			{
				name,
				arg,
				gacha_name,
				draw_num,
				has_resource,
				amountUnitString
			});
			this.ConfirmPopup.SetData(Constants.BUTTON_CONFIRM, text, Constants.BUTTON_OK, Constants.BUTTON_CANCEL, delegate ()
			{
				PopupManager.CloseAll();
				// The period is checked again at confirm time, since it may have ended while the
				// popup was open.
				if (!TimeEx.IsWithInPeriod(gacha.StartAt, gacha.EndAt))
				{
					this.HandleCanNotExecuteReason(gacha, detail, CanNotExecuteReason.OutOfTerm);
					return;
				}
				// Confirming from this popup always draws without the exchange flag.
				this.ExecuteGacha(gacha, detail, false);
			}, delegate ()
			{
				PopupManager.CloseLatest();
			});
			PopupManager.Open(this.ConfirmPopup);
		}

		private void ExecuteGacha(StepupGachaModel gacha, StepupGachaDetailModel detail, bool isExchangeCrystal)
		{
			Debug.LogFormat("ガチャ引いた GachaId {0}", new object[]
			{
				gacha.GachaId
			});
			SharedMonoBehaviour.Instance.StartCoroutine(this.ExecuteGachaCore(gacha, detail, isExchangeCrystal));
		}

		private IEnumerator ExecuteGachaCore(StepupGachaModel gacha, StepupGachaDetailModel detail, bool isExchangeCrystal)
		{
			TouchGuard.Instance.Show();
			CommonHeaderPresenter.Instance.Hide();
			AccordionMenuPresenter.Instance.SetActive(false);
			GachaResultDTO result = null;
			// Taken before the API call, so it records what was owned before this draw.
			int[] possessionUnitIdsBeforeGacha = LocalUser.Instance.UserUnitList.Keys.ToArray<int>();
			CancellationToken token = default(CancellationToken);
			// Do stores the emitted result, and the yield waits for the observable to complete.
			yield return this.CallGachaExecuteAPI(gacha, detail, possessionUnitIdsBeforeGacha, isExchangeCrystal).Do(delegate (GachaResultDTO data)
			{
				result = data;
			}).ToYieldInstruction(token);
			if (token.IsCancellationRequested)
			{
				yield break;
			}
			TouchGuard.Instance.Hide();
			this.PlayGachaEffect(gacha, detail, result, possessionUnitIdsBeforeGacha);
			yield break;
		}

		private IObservable<GachaResultDTO> CallGachaExecuteAPI(StepupGachaModel gacha, StepupGachaDetailModel detail, int[] possessionUnitIdsBeforeGacha, bool isExchangeCrystal)
		{
			return Observable.Create<GachaResultDTO>(delegate (IObserver<GachaResultDTO> observer)
			{
				// Sends the gacha id and the step of the chosen detail.
				return Networking.API.GachaDraw(gacha.GachaId, 0, detail.Step, isExchangeCrystal).Subscribe(delegate (Networking.RequestObject<ResponseDraw> res)
				{
					// Local resources and the gacha model provider are updated before the result
					// is emitted, so the effect page starts from refreshed state.
					LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
					GachaModelProvider.Instance.Update(res.Response);
					GachaResultDTO value = new GachaResultDTO(res.Response.DrawResultList, res.Response.OmakeList, possessionUnitIdsBeforeGacha, res.Response.Effect1, res.Response.Effect2, res.Response.Effect3List);
					observer.OnNext(value);
					observer.OnCompleted();
				}, delegate (Exception e)
				{
					Debug.LogException(e);
				});
			});
		}

		private void PlayGachaEffect(StepupGachaModel gacha, StepupGachaDetailModel detail, GachaResultDTO result, int[] possessionUnitIdsBeforeGacha)
		{
			var dictionary = new Dictionary<string, object>
			{
				{
					GachaEffectPage.DATA_KEY_GACHA_TYPE,
					GachaType.StepUp
				},
				{
					GachaEffectPage.DATA_KEY_GACHA_MODEL,
					gacha
				},
				{
					GachaEffectPage.DATA_KEY_DETAIL,
					detail
				},
				{
					GachaEffectPage.DATA_KEY_GACHA_RESUTL_DTO,
					result
				},
				{
					GachaEffectPage.DATA_KEY_GACHA_BEFORE_IDS,
					possessionUnitIdsBeforeGacha
				}
			};
			// The effect page reads the gacha type, model, detail, result and pre-draw unit ids
			// from this dictionary by key.
			HomePresenter.Instance.ChangePage(PageType.GachaEffect, dictionary, true, false, true);
		}

		protected override void Execute(IGachaModel gacha, IGachaDetailModel detail, bool isExchange)
		{
			// The as casts give null when the models are not step-up types.
			this.ExecuteGacha(gacha as StepupGachaModel, detail as StepupGachaDetailModel, isExchange);
		}
	}
}
