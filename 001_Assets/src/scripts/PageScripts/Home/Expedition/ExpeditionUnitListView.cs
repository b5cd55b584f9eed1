/*
 * A unit list view for expedition unit selection. It remembers the in-deck unit ids and the two
 * selected ids set by the page, so each item drawn while scrolling gets its deck frame and its 1
 * or 2 selection number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jallalio;
using Jallalio.UI;
using static Jallalio.UI.ScrollGrid;
using Jallalio.Home.UnitSettings; using Jallalio.Model;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionUnitListView : Jallalio.Home.UnitSettings.UnitListView
    {
        IEnumerable<int> in_deck_list;
        int firstSelectUnitId;
        int secondeSelectUnitId;

        /// <summary>
        /// ビューを生成する
        /// </summary>
        /// <returns>生成したビュー</returns>
        public static ExpeditionUnitListView Create()
        {
            string path = "Prefabs/UI/Expedition/ExpeditionUnitListView";
            ExpeditionUnitListView ui = UICreator.CreatePage<ExpeditionUnitListView>(path);
            return ui;
        }

		protected override void OnScrollItemChanged(ItemInfo item)
		{
			UserUnitModel model = (UserUnitModel)item.ItemData;

			var content = item.UITransform.GetComponent<UnitListContent>();
			// Items with no model or with unit id 0 are left as they are.
			if(model == null || model.UnitID == 0) return;

			content.SetUnit (model, sortType, PageType.ExpeditionUnitList);
			// With no in-deck list, every icon is shown as out of deck.
			if(in_deck_list.IsNullOrNotAny())
            {
				content.UnitIcon.SetInDeck(false);
            }
			else
            {
				content.UnitIcon.SetInDeck(in_deck_list.Contains(content.UnitIcon.unitID));
            }
			SetIconNumber(content.UnitIcon, firstSelectUnitId, secondeSelectUnitId);
		}

		public void SetInDeck(IEnumerable<int> in_deck_list)
		{
			this.in_deck_list = in_deck_list;
		}

		public void SetIconNumber(UnitIcon icon, int firstUnitId, int secondUnitId)
		{
            // The first selection is checked first, so an icon matching both ids shows 1, and any
            // other icon has its number cleared.
            if (icon.unitID == firstUnitId)
            {
                icon.SetSelectNumber(true, 1);
            }
            else if (icon.unitID == secondUnitId)
            {
                icon.SetSelectNumber(true, 2);

            }
            else
            {
                icon.SetSelectNumber(false, 0);
            }
        }

		public void SetSelectFirstUnitId(int unitId)
        {
            this.firstSelectUnitId = unitId;
        }

		public void SetSelectSecondUnitId(int unitId)
        {
            this.secondeSelectUnitId = unitId;
        }
	}
}
