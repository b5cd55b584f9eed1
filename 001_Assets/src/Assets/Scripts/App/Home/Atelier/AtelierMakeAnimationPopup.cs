/*
 * Plays the crafting animation in a popup. Play picks the item or weapon animation object, sets
 * that background's id and fires the matching Animator trigger; any other resource type changes
 * nothing. AtelierConfirmPage opens this popup and closes it after two seconds.
 */
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.Atelier
{
	/// <summary>
	/// 錬成中のポップアップ
	/// </summary>
	public class AtelierMakeAnimationPopup : Jallalio.UI.PopupBase
	{
		[SerializeField]
		Animator animator;

		[SerializeField]
		GameObject goItemAnimation;

		[SerializeField]
		GameObject goWeaponAnimation;

		[SerializeField]
		AtelierMakeAnimBG itemBG;

		[SerializeField]
		AtelierMakeAnimBG weaponBG;

		public static AtelierMakeAnimationPopup Create()
		{
			var path = "Prefabs/UI/Facility/AtelierResultOverlayAnimationView";
			return UICreator.CreatePopup<AtelierMakeAnimationPopup>(path);
		}

		public void Play(ResourceType resourceType)
		{
			switch (resourceType)
			{
				case ResourceType.Item:
					itemBG.id.Value = 0;
					goItemAnimation.SetActive(true);
					goWeaponAnimation.SetActive(false);
					animator.SetTrigger("Item");
					break;

				case ResourceType.Weapon:
					weaponBG.id.Value = 1;
					goItemAnimation.SetActive(false);
					goWeaponAnimation.SetActive(true);
					animator.SetTrigger("Weapon");
					break;

				default:
					break;
			}
		}
	}
}
