/*
 * Header level and experience display; the gauge fills from the same values the text shows.
 */
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderUserLv : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private UnityEngine.UI.Text txtLv = null;

        [SerializeField]
        private UnityEngine.UI.Text txtExp = null;

        [SerializeField]
        private Jallalio.GaugeEx gaugeExp = null;

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        /// <summary>
        /// 引数のlvを表示する
        /// </summary>
        public void SetLv(int lv)
        {
            txtLv.text = lv.ToString();
        }

        /// <summary>
        /// 引数のCurrentExpとExpToNextLvを表示する
        /// </summary>
        public void SetExp(int current, int max, bool isMaxLv)
        {
            // At max level the text is the localized max word and the gauge is full, whatever
            // current and max hold.
            if (isMaxLv)
            {
                this.txtExp.text = WordManager.GetWord("max");
                gaugeExp.value = 1f;
            }
            else
            {
                this.txtExp.text = string.Format(WordManager.GetWord("value_current_max"), current, max);
                // Float division gives the fill ratio, so 45 of 180 experience fills 0.25.
                this.gaugeExp.value = (float)current / max;
            }
        }
    }
}
