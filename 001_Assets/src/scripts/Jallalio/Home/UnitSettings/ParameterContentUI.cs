/*
 * Shows one numeric parameter, with an optional separate "+N" bonus text and an up or neutral
 * color. SetValue hides the bonus text unless there is a positive bonus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
    public class ParameterContentUI : MonoBehaviour
    {
        [SerializeField] Text txtValue;

        [SerializeField] Text txtAddValue;

        public void SetValue(int value)
        {
            txtValue.text = value.ToString();
            if(txtAddValue != null)
            {
                txtAddValue.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds a plus sign only to positive numbers: 5 shows "+5", 0 shows "0" and -3 shows "-3".
        /// The bonus text is left unchanged.
        /// </summary>
        public void SetValueWithPlus(int value)
        {
            if(value > 0)
            {
                txtValue.text = string.Format("+{0}", value);
            }
            else
            {
                txtValue.text = string.Format("{0}", value);
            }
        }

        public void SetValue(int value, int addValue)
        {
            txtValue.text = value.ToString();

            // Example: SetValue(120, 15) shows "120" and a visible "+15", while SetValue(120, 0)
            // hides the bonus text.
            if(addValue > 0)
            {
                if(txtAddValue != null)
                {
                    txtAddValue.gameObject.SetActive(true);
                    txtAddValue.text = string.Format("+{0}", addValue);
                }
            }
            else
            {
                if(txtAddValue != null)
                {
                    txtAddValue.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// True colors the value emerald and false colors it charcoal grey.
        /// </summary>
        public void SetTextColor(bool isUp)
        {
            if(isUp)
            {
                txtValue.color = ColorExtensions.Emerald;
            }
            else
            {
                txtValue.color = ColorExtensions.CharcoalGrey;
            }
        }
    }
}
