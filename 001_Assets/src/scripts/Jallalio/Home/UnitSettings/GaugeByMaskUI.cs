/*
 * A GaugeUI variant that draws the fill by resizing a mask's RectTransform along one axis instead
 * of setting the image fill amount. The full length is read once from the mask's size and then
 * scaled by the normalized rate.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.UnitSettings
{
	/// <summary>
	/// ゲージをマスクで再現する
	/// </summary>
	public class GaugeByMaskUI : GaugeUI
	{
		[SerializeField] Image mask;
		[SerializeField] Direction direction;

		float max;

		RectTransform maskTransform;

		RectTransform MaskTransform
		{
			get
			{
				if(maskTransform == null)
				{
					maskTransform = mask.GetComponent<RectTransform>();
				}

				return maskTransform;
			}
		}

		float Max
		{
			get
			{
				// Zero means not read yet; the first read takes the mask's current height or width
				// as the full size. It uses the maskTransform field, which SetRate fills through
				// MaskTransform on its first line.
				if(max == 0.0f)
				{
					max = direction == Direction.Vertical ? maskTransform.sizeDelta.y : maskTransform.sizeDelta.x;
				}

				return max;
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void SetRate(float normalize)
		{
			var size = MaskTransform.sizeDelta;
			// Example: a full width of 200 and a rate of 0.25 give a width of 50, and the other
			// axis keeps its size.
			var newSize = Max * normalize;

			switch(direction)
			{
				case Direction.Vertical:
				maskTransform.sizeDelta = new Vector2(size.x, newSize);
				break;

				case Direction.Horizontal:
				maskTransform.sizeDelta = new Vector2(newSize, size.y);
				break;
			}
		}
	}
}
