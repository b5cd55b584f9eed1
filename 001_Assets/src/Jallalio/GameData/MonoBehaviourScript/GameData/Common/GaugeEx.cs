/*
 * Shows a 0–1 value by resizing the mask image's RectTransform along one axis to maxGaugeSize ×
 * value. It checks every frame, in edit mode too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio {

	[ ExecuteInEditMode ]
	public class GaugeEx : MonoBehaviour {

		[ SerializeField ] private Image imgMask;
		[ SerializeField ] private Image imgGauge;

		[ SerializeField ] private Direction direction = Direction.Horizontal;

		[ SerializeField ] private float    maxGaugeSize;

		[ SerializeField, Range( 0f, 1f ) ]
		public float value;

		/// <summary>
		/// Null until the first Update, so the first frame always applies the size. Later frames do
		/// nothing unless value changed.
		/// </summary>
		private float? lastValue;

		private RectTransform _maskRT;

		private RectTransform MaskRT {
			get {
				if( _maskRT == null ) {
					_maskRT = imgMask.GetComponent<RectTransform>();
				}
				return _maskRT;
			}
		}

		private void Update() {

			value = Mathf.Clamp( value, 0f, 1f );

			if( lastValue.HasValue ) {

				if( lastValue.Value.Equals( value ) ) {
					return;
				}

			}

			if( direction == Direction.Horizontal ) {
				// Example: maxGaugeSize 200 and value 0.25 give a width of 50, with height left as
				// it was.
				MaskRT.sizeDelta = new Vector2( maxGaugeSize * value, MaskRT.sizeDelta.y );
			} else {
				MaskRT.sizeDelta = new Vector2( MaskRT.sizeDelta.x, maxGaugeSize * value );
			}

			lastValue = value;

		}

	}

}
