/*
 * Runs the login bonus screen. Create loads the prefab with the result panel hidden. SetUI picks
 * the beginner or normal title and fills the result panel with today's reward before the base
 * class fills the day cells. A Spine character is then placed by SetCharPosition and walked to a
 * cell by MoveCharPosition. A position index of 0 means the start marker and n means rewardUI[n -
 * 1]. SetSpineChar must run before either position method, since both read spineChar.
 */
using System;
using DG.Tweening;
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
	public class LoginBonusView : LoginBonusViewBase
	{
		[SerializeField]
		protected RectTransform characterStartPosition = null;

		[SerializeField]
		protected LoginBonusRewardResultUI rewardResultUI = null;

		[SerializeField]
		protected Image imgNormalTitle = null;     //四次元通帳ロゴ（通常用）

		[SerializeField]
		protected Image imgBeginnerTitle = null;  //四次元通帳ロゴ（初心者用）

		[SerializeField]
		private float waitTime = 0.5f;

		[SerializeField]
		protected RectTransform spinCharParent = null;

		protected MenuSpineUnit spineChar;

		public static LoginBonusView Create()
		{
			var result = CreateView<LoginBonusView>("Prefabs/UI/LoginBonus/LoginBonusUI");
			// The result panel stays hidden until MoveCharPosition finishes or ShowReward is
			// called.
			result.rewardResultUI.gameObject.SetActive(false);
			return result;
		}

		public void SetSpineChar(int unitId)
		{
			spineChar = MenuSpineUnit.Create(spinCharParent, unitId, false);
		}

		public void SetCharPosition(int positionIndex)
		{
			if(positionIndex <= 0)
			{
				spineChar.transform.position = characterStartPosition.transform.position;
			}
			else
			{
				spineChar.transform.position = rewardUI[positionIndex - 1].CharacterPosition;
			}
		}

		public void MoveCharPosition(int toPositionIndex, Action onFinished)
		{
			var reward = rewardUI[toPositionIndex - 1] as LoginBonusRewardUI;
			var movePos = reward.CharacterPosition;

			var scale = spineChar.transform.localScale;
			// Multiplies scale.x by -1 when the target lies to the right and leaves it otherwise,
			// so the flip is relative to the current facing, not an absolute direction.
			scale.x *= spineChar.transform.position.x < movePos.x ? -1 : 1;
			spineChar.transform.localScale = scale;

			spineChar.SetAnimation(MenuSpineUnit.AnimType.Run);
			// The sequence is a 2-second run to the cell ending in idle and the stamp animation,
			// then a waitTime pause (0.5 s by default) ending in the win animation, then a
			// 2.3-second hold. With the defaults the result panel appears after about 4.8 s.
			var sequence = DOTween.Sequence();
			sequence
				.Append(spineChar.transform.DOMove(movePos, 2f)
				.OnComplete(() =>
				{
					spineChar.SetAnimation(MenuSpineUnit.AnimType.Idle);
					reward.PlayStampAnimation();
				}));

			// The empty DelayedCall callbacks make these steps pure delays inside the sequence.
			sequence
				.Append(DOVirtual
						.DelayedCall(waitTime, () =>
						{
							return;
						})
						.OnComplete(() =>
						{
							spineChar.SetAnimation(MenuSpineUnit.AnimType.Win);
						})
				);

			sequence
				.Append(DOVirtual
						.DelayedCall(2.3f, () =>
						{
							return;
						})
				);

			sequence
				.Play()
				.onComplete += () =>
				{
					// Shows the result panel before invoking the optional onFinished callback.
					rewardResultUI.gameObject.SetActive(true);
					if(onFinished != null)
					{
						onFinished();
					}
				};
		}

		public void ShowReward()
		{
			// Unlike the end of MoveCharPosition, this path also plays the item-open sound effect.
			SoundManager.Instance.PlaySE("LoginBonusItemOpen");
			rewardResultUI.gameObject.SetActive(true);
		}

		public override void SetUI(LoginBonusModelBase modelData)
		{
			// Both titles are hidden first so exactly one ends visible; any type other than
			// Beginner uses the normal title.
			imgBeginnerTitle.gameObject.SetActive(false);
			imgNormalTitle.gameObject.SetActive(false);
			switch(modelData.Type)
			{
				case LoginBonusPage.LoginBonusType.Beginner:
					imgBeginnerTitle.gameObject.SetActive(true);
					break;
				default:
					imgNormalTitle.gameObject.SetActive(true);
					break;
			}

			// Looks up the single reward row for today. If it is missing, the error is logged and
			// the method returns before base.SetUI, so no day cells or background textures are
			// filled.
			var data = LoginBonusReward.GetFirst(modelData.LoginBonusId, modelData.SheetId, modelData.Day);
			if(data == null)
			{
				Debug.LogError(string.Format("m_login_bonus_reward に存在しないデータを参照しました\nlogin_bonus_id={0}, sheet_id={1}, day={2}", modelData.LoginBonusId, modelData.SheetId, modelData.Day));
				return;
			}

			rewardResultUI.Set(data);

			base.SetUI(modelData);
		}
	}
}
