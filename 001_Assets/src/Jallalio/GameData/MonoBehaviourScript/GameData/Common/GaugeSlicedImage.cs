/*
 * Resizes the gauge RectTransform along one axis to Amount times this object's own size, and
 * copies this object's size on the other axis.
 */
using System;
using UnityEngine;

namespace Jallalio.UI {

    public class GaugeSlicedImage : MonoBehaviour {

        [ SerializeField ] private RectTransform gauge;

        [SerializeField]
        private GaugeType type;

        [Serializable]
        enum GaugeType {
            Width,
            Height
        }

        [SerializeField, Range(0.0f, 1.0f)]
        private float amount;

        /// <summary>
        /// Only this setter resizes the gauge; changing the serialized amount field directly does
        /// not. Input is clamped, so 1.5 becomes 1.
        /// </summary>
        public float Amount {
            get { return this.amount; }
            set {
                this.amount = Mathf.Clamp01( value );
                this.SetImageSize( this.amount );
            }
        }

        private RectTransform rectTF = null;
        private RectTransform RectTF {
            get {
                if (this.rectTF == null) {
                    this.rectTF = GetComponent<RectTransform>();
                }
                return this.rectTF;
            }
        }

        /// <summary>
        /// ゲージ量に応じて、スプライトのサイズ調整
        /// </summary>
        private void SetImageSize(float amount) {

            var gaugeSize = Vector2.one;

            if( type == GaugeType.Width ) {
                gaugeSize = new Vector2( amount, 1f );
            }
            else {
                gaugeSize = new Vector2( 1f, amount );
            }

            // Component-wise product. Example: own sizeDelta (300, 40), type Width and amount 0.5
            // give a gauge of (150, 40).
            gauge.sizeDelta = gaugeSize * RectTF.sizeDelta;

        }

    }

}
