/*
 * Shows a unit's status split by source, with each part drawn by its own StatusContentUI. SetView
 * takes the values from a UserUnitModel. OnConfirm passes confirm-button clicks to the caller, and
 * Create loads the prefab through UICreator.CreatePopup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using UniRx;
	using Jallalio.Home.UnitSettings;
	using Jallalio.Model;

	public class UnitStatusDetailPopup : PopupBase
	{
		[SerializeField]
		private Text txtConfirm;
		[SerializeField]
		private Button btnConfirm;

		[SerializeField]
		private StatusContentUI baseParameter;
		[SerializeField]
		private StatusContentUI equipParameter;
		[SerializeField]
		private StatusContentUI unitBoardParameter;
		[SerializeField]
		private StatusContentUI characterBoardParameter;

		public static UnitStatusDetailPopup Create()
		{
			var path = "Prefabs/UI/Common/UnitStatusDetailPopup";

			var popup = UICreator.CreatePopup<UnitStatusDetailPopup>(path);
			return popup;
		}

		public IObservable<Unit> OnConfirm
		{
			get {return btnConfirm.OnClickAsObservable(); }
		}

		public void SetView(UserUnitModel userUnitModel)
		{
			// The base block shows the base parameter combined with GetEquipEffectRate by the
			// model types' + operator. The equipment and unit board blocks use the variant that
			// adds a plus sign and text color.
			baseParameter.SetView(userUnitModel.BaseParameter + userUnitModel.GetEquipEffectRate);
			equipParameter.SetViewWithPlusAndTextColor(userUnitModel.EquipParameter);
			unitBoardParameter.SetViewWithPlusAndTextColor(userUnitModel.BoardUnitParameter);
		}
	}
}
