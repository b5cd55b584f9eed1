/*
 * Sets up the tutorial gacha execute button from its model, using the same label rules as the
 * normal button. It always shows NeedResource as the cost, hides both the limit and bonus badges,
 * and never grays the button out.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    public class TutorialGachaExecuteButton : GachaExecuteButtonBase<TutorialGachaDetailModel>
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

        CompositeDisposable disposables;
        #endregion

        #region public method
        /// <summary>
        /// ガチャの実行ボタンにモデルを流しこむ
        /// </summary>
        /// <param name="mDetail"></param>
        public void SetData(TutorialGachaDetailModel mDetail)
        {
            // Follows the same lifecycle as the other buttons: the previous CompositeDisposable is
            // disposed and a fresh one created on each call, and OnDestroy disposes the last one.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            Detail = mDetail;

            #region ガチャ回数設定
            // One-a-day wins over the draw count; a count of 1 has its own word, and other counts
            // are formatted into gacha_execute_any_count.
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
            SetResource(mDetail.NeedResource);
            #endregion
            #region 残り回数表示とおまけ表示

            // Both badges are hidden on every call, so nothing left over from an earlier
            // configuration stays visible.
            executeLimit.SetActive(false);
            omake.SetActive(false);
            #endregion
            #region グレーアウト設定
            SetGrayout(false);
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
