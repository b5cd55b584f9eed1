/*
 * Shows a two-option popup for choosing a unit's appearance: content1 always shows the default
 * avatar and content2 the evolved one. The caller listens to OnClickContent and sets
 * IsSelectEvolve when a side is picked. OnDecide then reports that flag when the button is
 * pressed. SetView must run before the popup is shown, and OnClose switches off both spine
 * animations.
 */
using System;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
	public class DressChangePopup : PopupBase
	{
		[SerializeField]
		private DressChangeContent content1;

		[SerializeField]
		private DressChangeContent content2;

		[SerializeField]
		private ButtonEx btn;

		public static DressChangePopup Create()
		{
			string uiName = "Prefabs/UI/UnitSettings/DressChangePopup";
			DressChangePopup result = UICreator.CreatePopup<DressChangePopup>(uiName);
			return result;
		}

		public bool IsSelectEvolve { get; set; }

		public IObservable<bool> OnDecide
		{
			get
			{
				// The lambda reads IsSelectEvolve when the click fires, so OnDecide reports the
				// latest selection rather than the value at subscribe time.
				return Observable.Select<UniRx.Unit, bool>(UnityUIComponentExtensions.OnClickAsObservable(btn), (UniRx.Unit _) => IsSelectEvolve);
			}
		}

		public IObservable<UniRx.Unit> OnCancel
		{
			get
			{
				return OnRaiseCloseEvent;
			}
		}

		public IObservable<DressChangeContent> OnClickContent
		{
			get
			{
				return Observable.Merge<DressChangeContent>(new IObservable<DressChangeContent>[]
				{
					content1.OnClick,
					content2.OnClick
				});
			}
		}

		public DressChangeContent[] Contents
		{
			get
			{
				return new DressChangeContent[]
				{
					content1,
					content2
				};
			}
		}

		public void SetView(UserUnitModel userUnitModel, bool isChanged, bool isSecret)
		{
			content1.SetActiveSpineUnit(true);
			content1.SetView(userUnitModel.DefaultAvatarName, false);
			content1.SetEvolve(false);
			content2.SetActiveSpineUnit(true);
			// Only the evolved side can be shown as secret; the default side is always passed
			// false.
			content2.SetView(userUnitModel.EvolveAvatarName, isSecret);
			content2.SetEvolve(true);
			// Exactly one side ends up selected: isChanged true selects the evolved side, false
			// selects the default side.
			content1.SetSelect(!isChanged);
			content2.SetSelect(isChanged);
		}

		protected override void OnClose()
		{
			base.OnClose();
			content1.SetActiveSpineUnit(false);
			content2.SetActiveSpineUnit(false);
		}
	}
}
