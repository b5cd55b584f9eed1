// Stands in for DOTween's shortcut extensions (DO* on Transform and RectTransform): tweens of the object's own values.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// In DOTween, a true snapping argument rounds the values to whole numbers. This stub
		/// ignores snapping here and in every shortcut below that takes it, so values are never
		/// rounded.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.position, v => target.position = v, endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = Vector3.zero, to = endValue;
			DOGetter<float> startup = () =>
			{
				from = target.localEulerAngles;
				if (mode == RotateMode.Fast) to = from + new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
				return 0f;
			};
			return new TweenerCore<float>(startup, t => target.localEulerAngles = from + (to - from) * t, 1f, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		static float Turn(float from, float to)
		{
			return ((to - from) % 360f + 540f) % 360f - 180f;
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			Vector3 home = Vector3.zero;
			var random = new System.Random();
			int shakes = Mathf.Max(1, Mathf.RoundToInt(vibrato * duration)), shake = -1;
			Vector3 offset = Vector3.zero;
			DOGetter<float> startup = () => { home = target.position; return 0f; };
			return new TweenerCore<float>(startup, t =>
			{
				int n = Mathf.Min((int)(t * shakes), shakes - 1);
				if (t >= 1f) offset = Vector3.zero;
				else if (n != shake)
				{
					shake = n;
					float angle = (float)random.NextDouble() * randomness * Mathf.Deg2Rad * 2f + n * Mathf.PI;
					float fade = fadeOut ? 1f - (float)n / shakes : 1f;
					offset = new Vector3(strength.x * Mathf.Cos(angle), strength.y * Mathf.Sin(angle), strength.z * Mathf.Sin(angle)) * fade;
				}
				target.position = home + offset;
			}, 1f, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b).SetEase(Ease.Linear);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
		}
	}
}
