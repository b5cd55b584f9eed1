/*
 * Shows one day cell of the login bonus board. On top of the base class's day label, stamp and
 * icon, it swaps the ground, balloon frame and route textures once the cell's day is reached, and
 * shrinks the frame of days already passed. The owning view reads CharacterPosition to walk a
 * character onto the cell, then calls PlayStampAnimation.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
	public class LoginBonusRewardUI : LoginBonusRewardUIBase
	{
		[SerializeField]
		private RawImage imgRewordGround = null;

		[SerializeField]
		private RawImage imgRoute = null;

		[SerializeField]
		private Texture texDefaultGround = null;

		[SerializeField]
		private Texture texGetGround = null;

		[SerializeField]
		private Texture texDefaultBalloon = null;

		[SerializeField]
		private Texture texGetBalloon = null;

		[SerializeField]
		private Texture texDefaultRoute = null;

		[SerializeField]
		private Texture texGetRoute = null;

		public override Vector3 CharacterPosition
		{
			get
			{
				// The character's target is the world position of the ground image, not of the
				// cell root.
				return imgRewordGround.transform.position;
			}
		}

		public void PlayStampAnimation()
		{
			// Fires the "start" trigger on the base class's stamp animator, which Set enables only
			// on the cell for the current day.
			stampAnimator.SetTrigger("start");
		}

		public override void Set(LoginBonusModelBase modelData, LoginBonusReward reword)
		{
			base.Set(modelData, reword);
			// With modelData.Day = 3, days 1 and 2 are isGetted and days 1 to 3 are isGetNow, so
			// day 3 gets the "get" textures but keeps full scale, while days 1 and 2 also shrink
			// to 0.8.
			bool isGetted = modelData.Day > reword.day;
			bool isGetNow = modelData.Day + 1 > reword.day;

			imgRewordGround.texture = isGetNow ? texGetGround : texDefaultGround;
			imgRewordIconFrame.texture = isGetNow ? texGetBalloon : texDefaultBalloon;
			imgRoute.texture = isGetNow ? texGetRoute : texDefaultRoute;
			imgRewordIconFrame.transform.localScale = isGetted ? new Vector3(0.8f, 0.8f, 0.8f) : Vector3.one;
		}
	}
}
