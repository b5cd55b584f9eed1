/*
 * Configures one normal gacha execute button from its detail model: the draw-count label, the cost
 * shown, a remaining-count badge, a bonus badge, and whether the button is grayed out. When both
 * badges apply, a timer flips between them. That subscription lives in a CompositeDisposable that
 * is replaced on every SetData call and disposed when the object is destroyed.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using UniRx;
using System.Linq;

namespace Jallalio.Home.Gacha.UI
{
    public class NormalGachaExecuteButton : GachaExecuteButtonBase<NormalGachaDetailModel>
    {

        #region private field

        [SerializeField]
        private Text txtMsg;

        [SerializeField]
        private GameObject executeLimit;

        [SerializeField]
        private Text txtExecuteLimit;

        [SerializeField]
        private GameObject omake;
        #endregion
        #region private field

        /// <summary>
        /// Holds the badge-alternation timer; it is unassigned until the first SetData call.
        /// </summary>
        CompositeDisposable disposables;
        #endregion
        #region public method
        /// <summary>
        /// ガチャの実行ボタンにモデルを流しこむ
        /// </summary>
        /// <param name="mDetail"></param>
        public void SetData(NormalGachaDetailModel mDetail)
        {
            // Disposing before replacing stops the previous model's timer, so repeated SetData
            // calls do not stack several timers toggling the same badges.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            Detail = mDetail;

            #region ガチャ回数設定
            // The one-a-day text takes priority over the draw count; a count of 1 has its own
            // word, and any other count such as 10 is formatted into gacha_execute_any_count.
            if (mDetail.OneDayFlag)
            {
                txtMsg.text = WordManager.GetWord("gacha_execute_one_day");
            }
            else if (mDetail.DrawCount == 1)
            {
                txtMsg.text = WordManager.GetWord("gacha_execute_once");
            }
            else
            {
                txtMsg.text = WordManager.GetWordFormat("gacha_execute_any_count", mDetail.DrawCount);
            }

            #endregion
            #region リソース設定
            //　ガチャチケットがある場合は ガチャチケットの画像を表示
            if (mDetail.GachaTicketUsable)
            {
                // With a usable ticket, the ticket item is shown with a count of 1 in place of
                // NeedResource.
                SetResource(new ResourcePair(ResourceType.Item, mDetail.GachaModel.UsableGachaTicketItemId.Value, 1, 0));
            }
            else
            {
                SetResource(mDetail.NeedResource);
            }
            #endregion
            #region 残り回数表示とおまけ表示
            // 回数制限
            var flgLimit = mDetail.ExecutionLimit != 0;

            // おまけ制限
            var flgOmake = false;
            if (mDetail.GachaModel.Omakes != null)
            {
                flgOmake = mDetail.GachaModel.Omakes.Any();
            }

            if (flgLimit)
            {
                // For example, a limit of 10 with 3 executions shows 7.
                var cntRemain = mDetail.ExecutionLimit - mDetail.UserExecutionCount;
                txtExecuteLimit.text = WordManager.GetWordFormat("gacha_execute_count_left", cntRemain);
            }


            // 条件両方あり時
            // 残り回数・おまけを交互に表示する
            if (flgLimit && flgOmake)
            {
                // Interval first emits 0 after two seconds, which maps to false. So the bonus
                // shows from 0 to 2 seconds, the limit from 2 to 4, the bonus again from 4 to 6,
                // and so on.
                omake.SetActive(true);
                executeLimit.SetActive(false);
                // 交互に表示する
                Observable
                    .Interval(TimeSpan.FromSeconds(2))
                    .Select(i => i % 2 != 0)
                    .Subscribe(a =>
                    {
                        omake.SetActive(a);
                        executeLimit.SetActive(!a);
                    }).AddTo(disposables);
            }
            else
            {
                executeLimit.SetActive(flgLimit);
                omake.SetActive(flgOmake);
            }

            #endregion
            #region グレーアウト設定
            var flgExe = true;
            // The button is grayed out while a wait time remains, or once the user's count has
            // reached a non-zero limit, e.g. a limit of 10 with a count of 10.
            if (mDetail.NextExecutableTimeSec.Value > 0)
            {
                flgExe = false;
            }
            if (mDetail.ExecutionLimit != 0 && mDetail.ExecutionLimit <= mDetail.UserExecutionCount)
            {
                flgExe = false;
            }

            SetGrayout(!flgExe);
            #endregion
        }
        #endregion
        #region private method
        void OnDestroy()
        {
            disposables.DisposeSafe();
        }
        #endregion
    }
}
