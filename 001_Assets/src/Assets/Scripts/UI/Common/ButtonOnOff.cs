/*
 * ButtonOnOff pairs a ButtonEx with an Image. It passes on the button's clicks as a UniRx
 * observable and, through SetImage, shows imgOn for true and imgOff for false; it keeps no state
 * of its own.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    [RequireComponent(typeof(ButtonEx))]
    public class ButtonOnOff : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn;

        [SerializeField]
        private Image img;

        [SerializeField]
        private Sprite imgOn;

        [SerializeField]
        private Sprite imgOff;

        public System.IObservable<Unit> OnClickAsObservable => btn.OnClickAsObservable();

        public void SetImage(bool value)
        {
            img.sprite = value ? imgOn : imgOff;
        }
    }
}
