/*
 * Fills the profile unit picker's scroll list from the model's filtered units. For home slot two,
 * a null entry is put first so the list shows a remove button there. Each visible row is drawn
 * either as a remove entry or as a normal unit.
 */
using System.Collections.Generic;
using Jallalio.Home.UnitSettings;
using Jallalio.Home.Profile.Model;
using Jallalio.Master;
using Jallalio.Model;
using UnityEngine;
using Jallalio.UI;

namespace Jallalio.Home.Profile.UI
{
	public class MyProfileUnitSelectView : UnitListView
	{
		public static MyProfileUnitSelectView Create()
		{
			string path = "Prefabs/UI/Profile/MyProfileUnitSelectUI";
			MyProfileUnitSelectView myProfileUnitSelectView = UICreator.CreatePage<MyProfileUnitSelectView>(path);
			return myProfileUnitSelectView;
		}

		public override void SetView(UnitListModel model)
		{
			base.SetView(model);
		}

		protected override void Preset(UnitListModel model)
		{
			// The list is rebuilt from scratch each time, so entries from a previous slot type do
			// not remain.
			this.userUnitModelList.Clear();
			MyProfileUnitSelectModel myProfileUnitSelectModel = model as MyProfileUnitSelectModel;
			if (myProfileUnitSelectModel.selectUnitType == SelectUnitType.HomeUnitTwo)
			{
				// The null entry becomes the first row and is drawn as the remove button in
				// OnScrollItemChanged.
				this.userUnitModelList.Add(null);
			}
			this.userUnitModelList.AddRange(model.DisplayModels);
		}

		protected override void OnScrollItemChanged(ScrollGrid.ItemInfo item)
		{
			UserUnitModel userUnitModel = (UserUnitModel)item.ItemData;
			UnitListContent component = item.UITransform.GetComponent<UnitListContent>();
            // A null entry or a unit with id 0 is drawn as the remove button; every other entry is
            // drawn as a unit.
            if (userUnitModel == null || userUnitModel.UnitID == 0)
			{
				component.SetRemove();
			}
			else
			{
				component.SetUnit(userUnitModel, this.sortType, PageType.MyProfileUnitSelect);
			}
		}
	}
}
