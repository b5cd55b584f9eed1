/*
 * Unit picker used when filling a deck slot, built on the shared unit list view. Preset fills the
 * list and may put an empty entry first, which is drawn as a "remove" cell. OnScrollItemChanged
 * draws each cell. Units already in the deck are greyed out and cannot be selected. The model
 * passed in is expected to be a TeamSelectUnitModel.
 */
using System.Collections.Generic;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home;
using Jallalio.Home.UnitSettings;
using Jallalio.Model;

namespace Jallalio.Home.Deck.UI
{
	public class TeamSelectUnitView : UnitListView
	{
		UnitListModel unitListModel;

		public TeamSelectUnitView()
		{
		}

		public static TeamSelectUnitView Create()
		{
			const string path = "Prefabs/UI/Deck/TeamSelectUnitView";
			var prefabInstance = UICreator.CreatePage<TeamSelectUnitView>(path);
			return prefabInstance;
		}

		public override void SetView(UnitListModel model)
		{
			// Kept so OnScrollItemChanged can ask the model whether a unit is already in the deck.
			unitListModel = model;

			base.SetView(model);
		}

		protected override void Preset(UnitListModel model)
		{
			userUnitModelList.Clear();

			var teamSelectUnitModel = model as TeamSelectUnitModel;

			// A null first entry appears only when the target slot already holds a unit (non-zero
			// ID), offering a way to remove it.
			if (teamSelectUnitModel.TargetInfo.unitId != 0)
				userUnitModelList.Add(null);

			userUnitModelList.AddRange(model.DisplayModels);
		}

		protected override void OnScrollItemChanged(ScrollGrid.ItemInfo item)
		{
			UserUnitModel userUnitInteractable = (UserUnitModel)item.ItemData;
			UnitListContent unitListContent = item.UITransform.GetComponent<UnitListContent>();

			// Both a null entry and a unit ID of 0 are drawn as the remove cell.
			if (userUnitInteractable == null || userUnitInteractable.UnitID == 0)
			{
				unitListContent.SetRemove();
			}
			else
			{
				unitListContent.SetUnit(userUnitInteractable, sortType, PageType.TeamOrganaizationSelectUnit);

				var unitIcon = unitListContent.UnitIcon;

				var listModel = unitListModel as TeamSelectUnitModel;

				var unitId = unitIcon.unitID;

				// A unit already placed in the deck is shown disabled and cannot be interacted
				// with. Every other unit is re-enabled, because cells are reused while scrolling.
				if (listModel.InDeckCharacterByUnitId(unitId))
				{
					unitIcon.SetEnable(false);
					unitIcon.Interactable(false);
				}
				else
				{
					unitIcon.SetEnable(true);
					unitIcon.Interactable(true);
				}
			}
		}
	}
}
