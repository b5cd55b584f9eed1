/*
 * Footer holding per-unit status views keyed by int. It is shown or hidden by fading, not by
 * deactivating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestFooterUI : MonoBehaviour
	{
		[SerializeField] private Image touchGuard;
		
		private CanvasGroup canvasGroup;
		public Dictionary<int, UnitStatusUI> StatusUI { get; } = new Dictionary<int, UnitStatusUI>();
		public CanvasGroup CanvasGroup
		{
			get
			{
				// Fetched from the same GameObject on first access and then cached.
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}
				return canvasGroup;
			}
		}

		/// <summary>
		/// Hiding turns the touch guard image on, and showing turns it off.
		/// </summary>
		public void SetActive(bool value)
		{
			CanvasGroup.alpha = (value ? 1 : 0);
			touchGuard.gameObject.SetActive(!value);
		}
	}
}
