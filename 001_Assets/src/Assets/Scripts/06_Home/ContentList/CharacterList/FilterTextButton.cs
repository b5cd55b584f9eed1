/*
 * Wraps a button whose label is either an "all" text or a division-name text. Callers subscribe to
 * OnClick and call SetAll or SetDivision to switch which of the two texts is visible.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ContentList.CharacterList
{
    public class FilterTextButton : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn = default;
        [SerializeField]
        private Text txtAll = default;
        [SerializeField]
        private Text txtDivision = default;

        /// <summary>
        /// クリック通知の購読
        /// </summary>
        /// <value>クリック時にUnitを送信するオブザーバブル</value>
        public IObservable<UniRx.Unit> OnClick =>
            btn.OnClickAsObservable();

        /// <summary>
        /// 全表示にする
        /// </summary>
        public void SetAll()
        {
            // Both texts are set on every call, so the two states never show together whatever the
            // previous state was.
            txtAll.gameObject.SetActive(true);
            txtDivision.gameObject.SetActive(false);
        }

        /// <summary>
        /// 隊の表示にする
        /// </summary>
        public void SetDivision(int divisionId, string divisionName)
        {
            txtAll.gameObject.SetActive(false);
            txtDivision.gameObject.SetActive(true);
            // Only the name reaches the UI; the text is replaced on each call.
            txtDivision.text = divisionName;
        }
    }
}
