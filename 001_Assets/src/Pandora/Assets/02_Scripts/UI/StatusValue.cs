/*
 * Adds a "+value" label and a CanvasGroup alpha switch between two inspector-set levels on top of
 * the status icon.
 */
using Jallalio.Home.Board.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI
{
    public class StatusValue : StatusIcon
    {
        [SerializeField]
        private Text txtValue;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private float alphaActive;
        [SerializeField]
        private float alphaInactive;

        public void SetView(StatusIconType status, int value)
        {
            SetView(status);
            // For example, a value of 5 displays as "+5".
            txtValue.text = string.Format("+{0}", value);
        }

        public void SetAlpha(bool active)
        {
            // Uses the serialized alpha for the chosen state with no clamping here.
            canvasGroup.alpha = active ? alphaActive : alphaInactive;
        }
    }
}
