/*
 * Shows a unit's main style icon and, if there is one, its sub style icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUIStyle : MonoBehaviour
    {
        [SerializeField]
        private Jallalio.UI.StyleIconImage imgMainStyle;

        [SerializeField]
        private Jallalio.UI.StyleIconImage imgSubStyle;

        public void SetStyleImage(int mainStyle, int subStyle)
        {
            imgMainStyle.style.Value = mainStyle;

            // A sub style of 0 or less, such as the -1 the other overload passes, moves the main
            // icon into the sub icon's place and hides the sub icon.
            if (subStyle > 0)
            {
                imgSubStyle.style.Value = subStyle;
            }
            else
            {
                imgMainStyle.transform.position = imgSubStyle.transform.position;
                imgSubStyle.gameObject.SetActive(false);
            }
        }

        public void SetStyleImage(int mainStyle)
        {
            SetStyleImage(mainStyle, -1);
        }
    }
}
