/*
 * Base for a login bonus day cell. Set fills the day label and shows the got stamp only for days
 * before modelData.Day. It enables the stamp animator only on the current day and builds the
 * reward icon through LoginBonusPage. Subclasses extend Set and override CharacterPosition, whose
 * base value is Vector3.zero.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
	public class LoginBonusRewardUIBase : MonoBehaviour
	{
		[SerializeField]
		protected RawImage imgRewordIcon = null;

		[SerializeField]
		protected RawImage imgGetStamp = null;

		[SerializeField]
		protected RawImage imgRewordIconFrame = null;

		[SerializeField]
		protected RawImage imgDayBG = null;

		[SerializeField]
		protected RectTransform unitIconParent = null;

		[SerializeField]
		protected Text dayText = null;

		[SerializeField]
		protected Animator stampAnimator = null;

		[SerializeField]
		protected bool isDaySuffix = true;

		public virtual Vector3 CharacterPosition
		{
			get
			{
				return Vector3.zero;
			}
		}

		public virtual void Set(LoginBonusModelBase modelData, LoginBonusReward reword)
		{
			// The day label is optional; without it only the stamp, animator and icon are set.
			if(dayText != null)
			{
				dayText.text = reword.day.ToString();
				// When isDaySuffix is set, the localized suffix word is appended after the number,
				// e.g. day 5 becomes "5" plus the loginbonus_day_suffix word.
				if(isDaySuffix)
				{
					dayText.text += WordManager.GetWord("loginbonus_day_suffix");
				}
			}

			// The comparison is strictly greater, so the current day's own stamp stays hidden here
			// and only its animator is enabled below.
			bool isGetRewardToday = modelData.Day > reword.day;
			imgGetStamp.gameObject.SetActive(isGetRewardToday);

			if(stampAnimator != null)
			{
				if(modelData.Day == reword.day)
				{
					stampAnimator.enabled = true;
				}
				else
				{
					stampAnimator.enabled = false;
				}
			}

			// The master's resource_type is cast to ResourceType and passed with resource_id to
			// the overridable CreateRewardIcon.
			CreateRewardIcon(unitIconParent, imgRewordIcon, (ResourceType)reword.resource_type, reword.resource_id);
		}

		protected virtual void CreateRewardIcon(RectTransform iconParent, RawImage rawImage, ResourceType resourceType, int resourceId)
		{
			// The base icon always uses the x64 currency icon size.
			LoginBonusPage.CreateRewardIcon(iconParent, rawImage, resourceType, resourceId, CurrencyIconType.x64);
		}
	}
}
