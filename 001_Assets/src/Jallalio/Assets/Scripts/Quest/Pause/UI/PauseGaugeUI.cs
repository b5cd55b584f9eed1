/*
 * Shows a current and maximum value as two numbers and sizes a bar image to match their ratio.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseGaugeUI : MonoBehaviour
    {
        [SerializeField] Text txtCurrent = default;
        [SerializeField] Text txtMax = default;
        [SerializeField] Image imgValue = default;
        [SerializeField] RectTransform imgValueTransform = default;

        [SerializeField] float maxX = 180f;
        [SerializeField] float minX = 12f;

        /// <summary>
        /// A zero current value gives a bar of width 0. Otherwise the width is maxX scaled by
        /// current/max and never less than minX. With current 30, max 120 and maxX 180, the width
        /// is 45. With current 1 and max 200, the width would be 0.9, so it is raised to 12. Only
        /// the width of sizeDelta changes, and the height is kept.
        /// </summary>
        public void SetData(int current, int max)
        {
            this.txtCurrent.text = string.Format("{0}", current);
            this.txtMax.text = string.Format("{0}", max);

            if (current == 0)
            {
                this.imgValueTransform.sizeDelta = new Vector2(0, this.imgValueTransform.sizeDelta.y);
            }
            else
            {
                var move = this.maxX * ((float)current / (float)max);
                var x = Mathf.Max(move, this.minX);
                this.imgValueTransform.sizeDelta = new Vector2(x, this.imgValueTransform.sizeDelta.y);
            }
        }
    }
}
