// UI component helpers called as extensions; the null-safe ones hand on to UIUtility.
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
	public static class UIExtensions
	{
		public static void SetActiveSafe(this GameObject go, bool active)
		{
			UIUtility.SetActiveSafe(go, active);
		}

		public static void SetTextSafe(this Text txt, string str)
		{
			UIUtility.SetTextSafe(txt, str);
		}

		public static void SetTextSafeLerpInt(this Text txt, int to, IDisposable disposable, float duration = 0.2f)
		{
			UIUtility.SetTextSafeLerpInt(txt, to, disposable, duration);
		}

		/// <summary>
		/// Waits the given number of frames (1 by default) before setting the position;
		/// AddTo(scroll) ends the wait if the scroll's GameObject is destroyed first.
		/// </summary>
		public static void SetNormalizedPositionDelay(this ScrollRect scroll, Vector2 position, int frame = 1)
		{
			Observable.TimerFrame(frame).Subscribe(_ => scroll.normalizedPosition = position).AddTo(scroll);
		}

		/// <summary>
		/// Sets interactable and picks the alpha to match, so passing false with 1 and 0.5 leaves
		/// the group non-interactable at alpha 0.5.
		/// </summary>
		public static void SetInteractable(this CanvasGroup canvasGroup, bool interactable, float validAlpha, float invalidAlpha)
		{
			canvasGroup.interactable = interactable;
			canvasGroup.alpha = interactable ? validAlpha : invalidAlpha;
		}
	}
}
