/*
 * View for the evolve-material screen: spine avatar, name plate, status, level and exp, the
 * material list with its cost, the level cap before and after, and a decide button. SetView fills
 * all of them from the model, and decide is enabled only when every material is held in the needed
 * amount.
 */
using System;
using System.Linq;
using Jallalio.Home;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using UniRx; using Unit = UniRx.Unit;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveSelectMaterialView : ViewBase
	{
		[SerializeField]
		private Transform spineUnitParent;

		[SerializeField]
		private NamePlateContentUI namePlateContent;

		[SerializeField]
		private StatusContentUI statusContent;

		[SerializeField]
		private LvExpContentUI lvExpContent;

		[SerializeField]
		private EvolveMaterialsContentUI materialsContent;

		[SerializeField]
		private Text txtLvBefore;

		[SerializeField]
		private Text txtLvAfter;

		[SerializeField]
		private ButtonEx btnDecide;

		private MenuSpineUnit menuSpineUnit;

		public IObservable<Unit> OnDecide => btnDecide.OnClickAsObservable();

		/// <summary>
		/// This reads menuSpineUnit directly, so it is valid only after SetView has created the
		/// spine unit.
		/// </summary>
		public IObservable<MenuSpineUnit> OnSpineUnit => menuSpineUnit.OnClick;

		public static UnitEvolveSelectMaterialView Create()
		{
			string path = "Prefabs/UI/UnitSettings/UnitEvolveSelectMaterialView";
			UnitEvolveSelectMaterialView unitEvolveSelectMaterialView = UICreator.CreatePage<UnitEvolveSelectMaterialView>(path);
			return unitEvolveSelectMaterialView;
		}

		public void SetView(UnitEvolveSelectMaterialModel model)
		{
			// Created on the first call and only switched to the new avatar afterwards.
			if (menuSpineUnit == null)
			{
				menuSpineUnit = MenuSpineUnit.Create(spineUnitParent, model.UserUnit.AvatarName);
			}
			else
			{
				menuSpineUnit.SetUnit(model.UserUnit.AvatarName);
			}
			namePlateContent.SetView(model.UserUnit);
			statusContent.SetView(model.UserUnit);
			lvExpContent.SetView(model.UserUnit);
			materialsContent.SetView(model.EvolveInfo, model.Coin);
			// The word for "level" is used as a format string, with the level cap as its argument.
			txtLvBefore.text = string.Format(WordManager.GetWord("level"), model.UnitBeforeMaxLv);
			txtLvAfter.text = string.Format(WordManager.GetWord("level"), model.UnitAfterMaxLv);
			// All returns true for an empty array, so a unit with no materials can always decide,
			// while a tuple such as (id, 3, 2) disables the button. Gold is not checked here; the
			// page checks it on decide.
			bool interactable = model.EvolveInfo.All((Tuple<int, int, int> info) => info.Item2 <= info.Item3);
			btnDecide.interactable = interactable;
		}
	}
}
