/*
 * Configures the step-up gacha execute button from a detail model and a max-loop flag. The label,
 * step number and cost are always set. When the max loop is reached, the button is grayed out and
 * setup stops there. Otherwise it computes the draws left in the current step and, if bonuses
 * exist, alternates that badge with a bonus badge. The alternation timer is held in a
 * CompositeDisposable that each SetData replaces and OnDestroy disposes.
 */
using System;
using System.Linq;
using Jallalio.Home.Gacha.Model;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    /// <summary>
    /// ステップアップガチャの詳細フローの実行ボタンを管理するクラス
    /// </summary>
    public class StepupGachaExecuteButton : GachaExecuteButtonBase<StepupGachaDetailModel>
    {
        #region private field
        [SerializeField]
        private Text txtMsg;

        [SerializeField]
        private Text txtStep;

        /// <summary>
        /// おまけ表示
        /// </summary>
        [SerializeField]
        private GameObject omake;

        /// <summary>
        /// 次のステップまでの回数を表示
        /// </summary>
        [SerializeField]
        private GameObject nextStepCount;

        [SerializeField]
        private Text txtNextStepCount;
        #endregion

        #region private field
        CompositeDisposable disposables;
        #endregion

        /// <summary>
        /// ガチャの実行回数、ステップ、リソースなどをセットする
        /// </summary>
        /// <param name="mDetail"></param>
        public void SetData(StepupGachaDetailModel mDetail, bool maxLoopReached)
        {
            // The previous timer is stopped before anything else, including on the early-return
            // path, so a maxed-out button never keeps alternating.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            Detail = mDetail;

            if (mDetail.DrawCount == 1)
            {
                txtMsg.text = WordManager.GetWord("gacha_execute_once");
            }
            else
            {
                txtMsg.text = WordManager.GetWordFormat("gacha_execute_any_count", mDetail.DrawCount);
            }
            // The step number is appended directly after the title_step word.
            txtStep.text = WordManager.GetWord("title_step") + mDetail.Step;

            SetResource(mDetail.NeedResource);

            #region ステップマックス表示
            if (maxLoopReached)
            {
                // グレーアウト
                SetGrayout(true);

                // Omakes is read without a null check here and below, so the model must supply a
                // non-null collection.
                omake.SetActive(mDetail.Omakes.Any());
                nextStepCount.SetActive(false);

                return;
            }
            else
            {
                SetGrayout(false);
            }
            #endregion

            #region ステップ残り回数設定

            // True on the last allowed loop: MaxLoop 3 with UserLoopCount 2 gives 2 <= 2. Without
            // a MaxLoop it is false.
            var flgLapMax = mDetail.GachaModel.MaxLoop.HasValue ? mDetail.GachaModel.MaxLoop.Value - 1 <= mDetail.GachaModel.UserLoopCount : false;
            var flgStepMax = mDetail.GachaModel.MaxStep == mDetail.Step;

            // On the final step of the final loop there is no next step, so the text without the
            // next-step wording is used. Either way the draws left are NextStepCount minus
            // CurrentStepDrawCount, e.g. 5 - 2 = 3.
            if (flgLapMax && flgStepMax)
            {
                txtNextStepCount.text = string.Format("あと{0}回", mDetail.NextStepCount - mDetail.GachaModel.CurrentStepDrawCount);
            }
            else
            {
                txtNextStepCount.text = string.Format("次のステップまであと{0}回", mDetail.NextStepCount - mDetail.GachaModel.CurrentStepDrawCount);
            }

            #endregion

            #region おまけ表示
            if (mDetail.Omakes.Any())
            {
                omake.SetActive(true);
                nextStepCount.SetActive(false);
                // Same two-second flip as the normal button: the bonus shows first, the step count
                // after the first tick, and then they alternate.
                Observable
                    .Interval(TimeSpan.FromSeconds(2))
                    .Select(i => i % 2 != 0)
                    .Subscribe(a =>
                    {
                        omake.SetActive(a);
                        nextStepCount.SetActive(!a);
                    }).AddTo(disposables);
            }
            else
            {
                nextStepCount.SetActive(true);
                omake.SetActive(false);
            }
            #endregion
        }
        #region private method
        void OnDestroy()
        {
            disposables.DisposeSafe();
        }
        #endregion
    }
}
