/*
 * Fills the step-up gacha detail panel, which has a single execute button, and exposes its clicks.
 * The term, heading and body are set directly, and SetExecuteButton hands the model and the
 * max-loop flag on to the button. Three buttons each expose their own stream: the execute button's
 * carries the model, while the gacha detail and step detail buttons emit Unit.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using Jallalio.Home.Gacha.Model;

namespace Jallalio.Home.Gacha.UI
{
    /// <summary>
    /// ステップアップガチャの詳細表示クラス
    /// </summary>
    public class StepupGachaDetail : MonoBehaviour
    {
        #region private field
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private Text txtTerm;

        [SerializeField]
        private ButtonEx btnDetail;

        [SerializeField]
        private Text txtHeading;

        [SerializeField]
        private Text txtBody;

        [SerializeField]
        private ButtonEx btnStepDetail;

        [SerializeField]
        private StepupGachaExecuteButton executeButton;
        #endregion
        #region public property
        /// <summary>
        /// モデル付きの実行ボタンが押されたことを知らせる
        /// </summary>
        public IObservable<StepupGachaDetailModel> OnClickExecute
        {
            // Passes the execute button's OnClick stream through unchanged.
            get { return executeButton.OnClick; }
        }

        /// <summary>
        /// 詳細ボタンが押されたことを知らせる
        /// </summary>
        public IObservable<Unit> OnClickGachaDetail
        {
            // Each read calls OnClickAsObservable again, so every subscriber holds its own
            // subscription and must dispose it.
            get { return btnDetail.OnClickAsObservable(); }
        }

        /// <summary>
        /// ステップ詳細ボタンが押されたことを知らせる
        /// </summary>
        public IObservable<Unit> OnClickStepDetail
        {
            get { return btnStepDetail.OnClickAsObservable(); }
        }
        #endregion
        #region public method

        /// <summary>
        /// アクティブ状態を設定する
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// 期間を設定する
        /// </summary>
        /// <param name="dispTerm"></param>
        /// <param name="end"></param>
        public void SetTerm(bool dispTerm, DateTime? end)
        {
            // Shows the not-set text when there is no end or dispTerm is false; otherwise it shows
            // the end time as MM/dd HH:mm inside the gacha_to_date word, the same logic
            // NormalGachaDetail uses.
            if (end == null || !dispTerm)
                txtTerm.text = WordManager.GetWord("gacha_not_set_term");
            else txtTerm.text = string.Format(WordManager.GetWord("gacha_to_date"), end.Value.ToString("MM/dd HH:mm"));
        }

        /// <summary>
        /// 詳細表示の見出しと内容を設定する
        /// </summary>
        /// <param name="header"></param>
        /// <param name="description"></param>
        public void SetDeatail(string header, string description)
        {
            txtHeading.text = header;
            txtBody.text = description;
        }

        /// <summary>
        /// 実行ボタンに設定する
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="maxLoopReached"></param>
        public void SetExecuteButton(StepupGachaDetailModel detail, bool maxLoopReached)
        {
            // maxLoopReached is passed on unchanged; when it is true the button grays itself out,
            // shows only the bonus badge if there are bonuses, and hides the step count.
            executeButton.SetData(detail, maxLoopReached);
        }
        #endregion
    }
}
