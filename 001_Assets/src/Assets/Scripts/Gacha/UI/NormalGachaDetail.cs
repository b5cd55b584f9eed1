/*
 * Fills a normal gacha's detail panel with its term text, its heading and body, and a fixed pool
 * of execute buttons, one per detail model. Clicks come out as streams: the detail button emits
 * Unit, and the execute buttons are merged into a single stream carrying the clicked button's
 * model.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using Jallalio.Home.Gacha.Model;

namespace Jallalio.Home.Gacha.UI
{
    public class NormalGachaDetail : MonoBehaviour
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

        /// <summary>
        /// Pool of buttons set up in the inspector; SetExecuteButtons fills them in array order.
        /// </summary>
        [SerializeField]
        private NormalGachaExecuteButton[] executeButtons;
        #endregion
        #region public property
        /// <summary>
        /// モデルつきの実行ボタン
        /// </summary>
        public IObservable<NormalGachaDetailModel> OnClickExecute
        {
            // Merges the OnClick stream of every button in the pool, shown or hidden, into one
            // stream; each read builds a new merge.
            get { return executeButtons.Select((b) => b.OnClick).Merge(); }
        }

        /// <summary>
        /// ガチャの詳細ボタン
        /// </summary>
        public IObservable<Unit> OnClickDetail
        {
            get { return btnDetail.OnClickAsObservable(); }
        }
        #endregion

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
        /// <summary>
        /// 期間をセットする
        /// </summary>
        /// <param name="dispTerm"></param>
        /// <param name="end"></param>
        public void SetTerm(bool dispTerm, DateTime? end)
        {
            // The not-set text is used when end is null or dispTerm is false; otherwise the end
            // time is formatted as MM/dd HH:mm into the gacha_to_date word.
            if (end == null || !dispTerm)
                txtTerm.text = WordManager.GetWord("gacha_not_set_term");
            else txtTerm.text = string.Format(WordManager.GetWord("gacha_to_date"), end.Value.ToString("MM/dd HH:mm"));
        }

        /// <summary>
        /// 見出しと説明文をセットする
        /// </summary>
        public void SetDeatail(string header, string description)
        {
            txtHeading.text = header;
            txtBody.text = description;
        }

        /// <summary>
        /// ガチャの実行ボタンにモデルをセットする
        /// </summary>
        /// <param name="detailModels"></param>
        public void SetExecuteButtons(NormalGachaDetailModel[] detailModels)
        {
            // Every button is hidden first so ones filled by an earlier, longer array do not stay
            // visible. With 5 buttons and 2 models, buttons 0 and 1 are filled and shown and
            // buttons 2 to 4 stay hidden; detailModels must not be longer than executeButtons.
            executeButtons.ForEach((e) => e.SetActive(false));

            for (int i = 0; i < detailModels.Length; i++)
            {
                var button = executeButtons[i];
                var detail = detailModels[i];

                button.SetData(detail);
                button.SetActive(true);
            }
        }
    }
}
