/*
 * Runs a normal gacha draw from request to result screen. TryExecute checks the gacha and chosen
 * detail against period, daily limit, execution limit and cost; on success it shows a confirmation
 * popup, and otherwise it shows a popup matched to the first failing check. Confirming rechecks
 * period and date, then starts a coroutine that blocks touches, hides the header and accordion
 * menu, records owned unit ids and calls the draw API. The API callback updates local resources
 * and GachaModelProvider, and the coroutine then switches to the gacha effect page with the
 * result. Execute lets the base class reach the same draw path with an exchange flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.Gacha.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
    /// <summary>
    /// 通常ガチャの実行を行うクラス
    /// </summary>
    public class NormalGachaExecuter : GachaExecuterBase
    {
        /// <summary>
        /// 通常ガチャの実行を試みる
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="detail"></param>
        public void TryExecute(NormalGachaModel gacha, NormalGachaDetailModel detail)
        {
            // reason carries meaning only when the check fails; on success it is None.
            CanNotExecuteReason reason;
            if (IsPossibleGachaExecute(gacha, detail, out reason))
            {
                ShowConfirmPopup(gacha, detail);
            }
            else
            {
                HandleCanNotExecuteReason(gacha, detail, reason);
            }
        }

        /// <summary>
        /// 各リソースなどが現在のガチャを実行可能な状態であるか判定する
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="detail"></param>
        /// <param name="reason">(out) 実行できない状態にあるとき、その理由</param>
        /// <returns>ガチャが実行可能ならばtrue、実行不可能ならfalse</returns>
        private bool IsPossibleGachaExecute(NormalGachaModel gacha, NormalGachaDetailModel detail, out CanNotExecuteReason reason)
        {
            //有効期限
            if (!TimeEx.IsWithInPeriod(gacha.StartAt, gacha.EndAt))
            {
                // The checks run in a fixed order and the first failure decides the reason, so an
                // expired gacha reports OutOfTerm even if resources are also short.
                reason = CanNotExecuteReason.OutOfTerm;
                return false;
            }

            //1日1回制限
            if (detail.OneDayFlag)
            {
                //このページが表示された日付と現在の日付が違う場合はエラー
                if (!DateTime.Equals(TimeEx.NowDateTime().Date, gacha.PageAccessDate.Date))
                {
                    // The daily limit is tied to the calendar day the page was opened; once
                    // midnight has passed, this reports ChangeDate before the countdown is looked
                    // at.
                    reason = CanNotExecuteReason.ChangeDate;
                    return false;
                }

                //その他に今日はもう引いてる場合
                if (detail.NextExecutableTimeSec.Value != 0)
                {
                    // A nonzero countdown means this option was already drawn today. The countdown
                    // is only recomputed on model update, and the date check above handles a
                    // midnight that passes while the page is open.
                    reason = CanNotExecuteReason.ReachedTodayExecuteCountLimit;
                    return false;
                }
            }

            //実行回数制限(ガチャ単位ではない)
            if (detail.ExecutionLimit != 0 && detail.ExecutionLimit <= detail.UserExecutionCount)
            {
                // An ExecutionLimit of 0 means unlimited. Example: a limit of 5 with 5 prior
                // executions fails because 5 <= 5, while 4 prior executions pass.
                reason = CanNotExecuteReason.ReachedExecuteCountLimit;
                return false;
            }

            //ガチャチケットを使わない場合のみ足りなければ不可
            if (!detail.GachaTicketUsable &&
                !IsEnoughResource(detail.NeedResource))
            {
                // When a ticket is usable, the normal cost is not checked at all.
                reason = CanNotExecuteReason.NotEnoughResource;
                return false;
            }

            reason = CanNotExecuteReason.None;
            return true;
        }

        /// <summary>
        /// 実行できない理由を解析して対応する画面遷移処理を行う
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="detail"></param>
        /// <param name="reason"></param>
        private void HandleCanNotExecuteReason(NormalGachaModel gacha, NormalGachaDetailModel detail, CanNotExecuteReason reason)
        {
            switch (reason)
            {
                case CanNotExecuteReason.NotEnoughResource:
                    // Only a Gold shortfall gets a callback, which calls OpenFillDeficitPopup for
                    // this gacha and detail; other resource types pass null callbacks.
                    if(detail.NeedResource.resource_type != ResourceType.Gold)
                    {
                        JudgeCondition.JudgeHaveResource(detail.NeedResource, null, null);
                    }
                    else
                    {
                        JudgeCondition.JudgeHaveResource(detail.NeedResource, null, () =>
                            {
                                OpenFillDeficitPopup(gacha, detail);
                            });
                    }
                    break;
                case CanNotExecuteReason.ReachedTodayExecuteCountLimit:
                    {
                        // Both limit cases show an OK-only popup that simply closes itself, and
                        // they differ only in the message key.
                        string msg = WordManager.GetWord("gacha_msg_limit_over_1");
                        CanNotExecutePopup.SetData(
                            Constants.BUTTON_CONFIRM,
                            msg,
                            Constants.BUTTON_OK,
                            () =>
                            {
                                //ポップアップを閉じる
                                PopupManager.CloseLatest();
                            });
                        PopupManager.Open(CanNotExecutePopup);
                    }
                    break;
                case CanNotExecuteReason.ReachedExecuteCountLimit:
                    {
                        string msg = WordManager.GetWord("gacha_msg_limit_over_2");
                        CanNotExecutePopup.SetData(
                            Constants.BUTTON_CONFIRM,
                            msg,
                            Constants.BUTTON_OK,
                            () =>
                            {
                                //ポップアップを閉じる
                                PopupManager.CloseLatest();
                            });
                        PopupManager.Open(CanNotExecutePopup);
                    }
                    break;
                case CanNotExecuteReason.OutOfTerm:
                    {
                        // The expired-term and date-change popups close every popup and force the
                        // home presenter back to the Top page, leaving the gacha page whose data
                        // is out of date.
                        string msg = WordManager.GetWord("msg_out_of_term");
                        CanNotExecutePopup.SetData(
                            Constants.BUTTON_CONFIRM,
                            msg,
                            Constants.BUTTON_OK,
                            () =>
                            {
                                //ポップアップを閉じ、トップ画面に強制遷移する
                                PopupManager.CloseAll();
                                HomePresenter.Instance.ChangePage(PageType.Top, null, true, false, false);
                            });
                        PopupManager.Open(CanNotExecutePopup);
                    }
                    break;
                case CanNotExecuteReason.ChangeDate:
                    {
                        string msg = WordManager.GetWord("achieve_msg_change_date");
                        CanNotExecutePopup.SetData(
                            Constants.BUTTON_CONFIRM,
                            msg,
                            Constants.BUTTON_OK,
                            () =>
                            {
                                //ポップアップを閉じ、トップ画面に強制遷移する
                                PopupManager.CloseAll();
                                HomePresenter.Instance.ChangePage(PageType.Top, null, true, false, false);
                            });
                        PopupManager.Open(CanNotExecutePopup);
                    }
                    break;
                default:
                    //実行できるケースでここにくるのはおかしい
                    throw new ArgumentOutOfRangeException(nameof(reason), reason, null);
            }
        }

        /// <summary>
        /// ガチャ実行前の確認ポップアップを表示
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="detail"></param>
        protected virtual void ShowConfirmPopup(NormalGachaModel gacha, NormalGachaDetailModel detail)
        {
            var needResource = detail.NeedResource;
            // With a usable ticket, the popup describes the ticket item instead of the original
            // cost, in line with the skipped resource check. The .Value access holds because
            // GachaTicketUsable is true only when that id had a value at the last Update.
            if(detail.GachaTicketUsable == true)
            {
                needResource = new ResourcePair(ResourceType.Item, detail.GachaModel.UsableGachaTicketItemId.Value, 1, 0);
            }

            var hasResourceCount = HasResourceCount(needResource);
            // The format arguments are, in order: resource name, cost amount, gacha name, draw
            // count, amount held and unit string; the localized template decides where each one
            // appears.
            string msg = string.Format(WordManager.GetWord("gacha_msg_execute_confirm"),
                ResourceName.GetName(needResource.resource_type, needResource.resource_id),
                needResource.amount.ToString(),
                gacha.Name,
                detail.DrawCount,
                hasResourceCount,
                ResourceName.GetAmountUnitString(needResource.resource_type, needResource.resource_id)
            );

            // OK runs ConfirmOK, and Cancel only closes this popup.
            ConfirmPopup.SetData(
                Constants.BUTTON_CONFIRM,
                msg,
                Constants.BUTTON_OK, 
                Constants.BUTTON_CANCEL,
                () => //OKボタンが押されたとき
                {
                    //ガチャ実行
                    ConfirmOK(gacha, detail);
                },
                () => //CANCELボタンが押されたとき
                {
                    //ポップアップを閉じる
                    PopupManager.CloseLatest();
                }
            );
            PopupManager.Open(ConfirmPopup);
        }


        /// <summary>
        /// ポップアップのOKボタンが押されたとき
        /// </summary>
        protected virtual void ConfirmOK(NormalGachaModel gacha, NormalGachaDetailModel detail)
        {
            //すべてのポップアップ、画面を閉じる
            PopupManager.CloseAll();

            //有効期限
            if (!TimeEx.IsWithInPeriod(gacha.StartAt, gacha.EndAt))
            {
                // Time can pass while the confirmation is open, so the period and day checks are
                // repeated here; resources and execution limits are not rechecked.
                HandleCanNotExecuteReason(gacha, detail, CanNotExecuteReason.OutOfTerm);
                return;
            }

            //ガチャ情報画面からのガチャが(流し込み後)一日でもガチャできてしまった場合
            var nowDateTime = TimeEx.NowDateTime();
            if (detail.OneDayFlag)
            {
                if (!DateTime.Equals(nowDateTime.Date, gacha.PageAccessDate.Date))
                {
                    // Only calendar dates are compared, so opening the page at 23:59 and
                    // confirming at 00:01 is rejected.
                    HandleCanNotExecuteReason(gacha, detail, CanNotExecuteReason.ChangeDate);
                    return;
                }
            }

            //ガチャ実行（ガチャログ用にIsExchangeCrystalは常にfalse)
            ExecuteGacha(gacha, detail, false);
        }

        /// <summary>
        /// ガチャを引く
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="detail"></param>
        /// <param name="isExchangeCrystal">交換娘が必要だよフラグ</param>
        private void ExecuteGacha(NormalGachaModel gacha, NormalGachaDetailModel detail, bool isExchangeCrystal)
        {
            Debug.LogFormat("ガチャ引いた GachaId {0}", gacha.GachaId);
            // The coroutine is hosted by the shared MonoBehaviour, and no handle to it is kept, so
            // it cannot be stopped from this class.
            SharedMonoBehaviour.Instance.StartCoroutine(ExecuteGachaCore(gacha, detail, isExchangeCrystal));
        }

        private IEnumerator ExecuteGachaCore(NormalGachaModel gacha, NormalGachaDetailModel detail, bool isExchangeCrystal)
        {
            //タッチガード、ローディングスタート
            TouchGuard.Instance.Show();

            //ヘッダー・アコメ処理
            CommonHeaderPresenter.Instance.Hide();
            AccordionMenuPresenter.Instance.SetActive(false);

            GachaResultDTO result = null;
            // Owned unit ids are captured before the API call so the effect page receives the
            // owned set as it was before this draw.
            var possessionUnitIdsBeforeGacha = LocalUser.Instance.UserUnitList.Keys.ToArray();
            // result is filled by the Do callback before the yield instruction completes, so
            // PlayGachaEffect below sees it.
            yield return CallGachaExecuteAPI(gacha, detail, possessionUnitIdsBeforeGacha, isExchangeCrystal)
                .Do(data =>
                {
                    result = data;
                })
                .ToYieldInstruction();

            //タッチガード、ローディングストップ
            TouchGuard.Instance.Hide();

            //演出と画面遷移
            PlayGachaEffect(gacha, detail, result, possessionUnitIdsBeforeGacha);
        }

        protected virtual IObservable<GachaResultDTO> CallGachaExecuteAPI(NormalGachaModel gacha, NormalGachaDetailModel detail,
            int[] possessionUnitIdsBeforeGacha, bool isExchangeCrystal)
        {
            return Observable.Create<GachaResultDTO>(observer =>
            {
                return API.GachaDraw(gacha.GachaId, detail.DetailId, 0, isExchangeCrystal)
                    .Subscribe(res =>
                    {
                        //保持リソースの更新とモデル更新
                        var local = LocalUser.Instance;
                        var response = res.Response;

                        // Local resources and the provider's gacha models are updated before the
                        // result is emitted, so code running after the yield reads post-draw
                        // values.
                        local.UpdateResource(response.UpdateResourceResult);
                        GachaModelProvider.Instance.Update(response);

                        // Bundles DrawResultList, OmakeList, the pre-draw unit ids and the three
                        // effect fields into one object for the effect page.
                        var result = new GachaResultDTO(response.DrawResultList, response.OmakeList, possessionUnitIdsBeforeGacha, response.Effect1, response.Effect2, response.Effect3List);
                        observer.OnNext(result);
                        observer.OnCompleted();
                    }, e =>
                    {
                        Debug.LogException(e);
                    });
            });
        }

        private void PlayGachaEffect(NormalGachaModel gacha, NormalGachaDetailModel detail,
            GachaResultDTO result, int[] possessionUnitIdsBeforeGacha)
        {
            // Everything the effect page needs is passed in a dictionary keyed by GachaEffectPage
            // constants.
            var param = new Dictionary<string, object>
            {
                {GachaEffectPage.DATA_KEY_GACHA_TYPE, GachaType.Normal},
                {GachaEffectPage.DATA_KEY_GACHA_MODEL, gacha},
                {GachaEffectPage.DATA_KEY_DETAIL, detail},
                {GachaEffectPage.DATA_KEY_GACHA_RESUTL_DTO, result},
                {GachaEffectPage.DATA_KEY_GACHA_BEFORE_IDS, possessionUnitIdsBeforeGacha},
            };
            HomePresenter.Instance.ChangePage(PageType.GachaEffect, param, true, false, true);
        }

        protected override void Execute(IGachaModel gacha, IGachaDetailModel detail, bool isExchange)
        {
            // The base class passes interfaces; `as` turns a model of another gacha type into null
            // rather than throwing.
            ExecuteGacha(gacha as NormalGachaModel, detail as NormalGachaDetailModel, isExchange);
        }
    }
}
