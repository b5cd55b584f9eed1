/*
 * Shows one parameter row in a level-up preview: the name, the value before and the value after,
 * with the after value colored emerald only when it grows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
    public class LvupParameterContentUI : MonoBehaviour
    {
        [SerializeField] Text txtParamName;

        [SerializeField] Text txtBeforeValue;
        [SerializeField] Text txtAfterValue;

        public void SetValue(string paramName, int before, int after)
        {
            txtParamName.text = paramName;

            SetValue(before, after);
        }

        public void SetValue(int before, int after)
        {
            txtBeforeValue.text = before.ToString();
            txtAfterValue.text = after.ToString();

            // Equal and lower values both use charcoal grey, so a drop looks the same as no
            // change.
            if(before < after)
            {
                txtAfterValue.color = ColorExtensions.Emerald;
            }
            else
            {
                txtAfterValue.color = ColorExtensions.CharcoalGrey;
            }
        }
    }
}
