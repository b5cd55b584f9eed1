/*
 * View for the equip-change screen: a preview of the chosen weapon, a status diff against the
 * equipped weapon, the weapon list and a decide button. All of them come from serialized fields of
 * a prefab that Create loads from a resource path.
 */
using System;
using Jallalio.Home;
using Jallalio.UI; using Jallalio.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEquipChangeView : ViewBase
	{
		[SerializeField]
		private GameObject root;

		[SerializeField]
		private EquipContentUI equipContent;

		[SerializeField]
		private EquipStatusDiff equipDiff;

		[SerializeField]
		private WeaponListView weaponListView;

		[SerializeField]
		private ButtonEx btnDecide;

		public EquipContentUI EquipContent => equipContent;

		public WeaponListView WeaponListView => weaponListView;

		/// <summary>
		/// Each read wraps the button's click stream again; subscribers receive one Unit per click.
		/// </summary>
		public IObservable<Unit> OnDecide => btnDecide.OnClickAsObservable();

		public static UnitEquipChangeView Create()
		{
			string path = "Prefabs/UI/UnitSettings/UnitEquipChangeView";
			UnitEquipChangeView unitEquipChangeView = UICreator.CreatePage<UnitEquipChangeView>(path);
			return unitEquipChangeView;
		}

		public void SetActive(bool active)
		{
			root.SetActive(active);
		}

		/// <summary>
		/// Current is used only for the diff, while the content and icon show the choice; both must
		/// be non-null because the parameter of each is read.
		/// </summary>
		public void SetView(UserWeaponModel current, UserWeaponModel choice)
		{
			EquipContent.SetView(choice);
			EquipContent.SetWeaponIcon(choice);
			equipDiff.UpdateValues(current.parameter, choice.parameter);
		}
	}
}
