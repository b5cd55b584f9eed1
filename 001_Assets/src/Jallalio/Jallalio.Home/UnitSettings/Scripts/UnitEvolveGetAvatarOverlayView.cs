/*
 * Overlay view that holds a spine avatar under unitParent and two buttons that both close it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveGetAvatarOverlayView : ViewBase
	{
		[SerializeField]
		private ButtonEx btnClose;

		[SerializeField]
		private ButtonEx btnConfirm;

		[SerializeField]
		private Transform unitParent;

		private MenuSpineUnit menuSpineUnit;

		/// <summary>
		/// Because the two click streams are merged, the page subscribes once and reacts to
		/// whichever button is pressed.
		/// </summary>
		public IObservable<Unit> OnClose => Observable.Merge<Unit>(new IObservable<Unit>[2]
		{
			btnClose.OnClickAsObservable(),
			btnConfirm.OnClickAsObservable()
		});

		public static UnitEvolveGetAvatarOverlayView Create()
		{
			string resourcePath = "Prefabs/UI/UnitSettings/UnitEvolveGetAvatarOverlayView";
			return UICreator.CreateOverlayPage<UnitEvolveGetAvatarOverlayView>(resourcePath);
		}

		public void SetView(string avatarName)
		{
			// The spine unit is created on the first call and only switched to the new avatar on
			// later calls, so just one instance is kept.
			if (menuSpineUnit == null)
			{
				menuSpineUnit = MenuSpineUnit.Create(unitParent, avatarName);
			}
			else
			{
				menuSpineUnit.SetUnit(avatarName);
			}
		}
	}
}
