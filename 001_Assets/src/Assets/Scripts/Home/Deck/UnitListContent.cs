/*
 * A grid cell that holds a unit icon and a remove icon under two parents and shows one of them at
 * a time. CreateIcon creates both icons lazily. It has to run before OnClickIcon or OnClickRemove
 * is read, because those forward the icons' click streams. SetUnit fills the icon in a mode chosen
 * by page type, and SetRemove switches the cell over to the remove icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System; using UniRx;
using Jallalio.UI;
using Jallalio.Model;

namespace Jallalio.Home
{
    public class UnitListContent : MonoBehaviour
    {
        [SerializeField]
        private Transform removeIconParent;
        [SerializeField]
        private Transform unitIconParent;

        public Jallalio.UI.UnitIcon UnitIcon { get; private set; }
        public UnitRemoveIcon UnitRemoveIcon { get; private set; }
        /// <summary>
        /// Holds the unit last passed to SetUnit; SetRemove leaves it unchanged.
        /// </summary>
        public int UnitId;

        public IObservable<int> OnClickIcon => UnitIcon.OnClick;
        public IObservable<Unit> OnClickRemove => UnitRemoveIcon.OnClick;

        public void SetUnit(UserUnitModel userUnitModel, UnitSortType sortType, PageType pageType)
        {
            CreateIcon();
            UnitId = userUnitModel.UnitID;

            // For a page type not listed here the icon's data is left as it was, but the unit icon
            // is still made visible below.
            switch (pageType)
            {
                case PageType.UnitList:
                case PageType.MyProfileUnitSelect:
                    UnitIcon.SetDataInUnitList(userUnitModel, sortType);
                    break;
                case PageType.ExpeditionUnitList:
                    UnitIcon.SetDataInExpeditionUnitList(userUnitModel, sortType);
                    break;
                case PageType.TeamOrganaizationSelectUnit:
                    UnitIcon.SetDataInTeamSelectUnitList(userUnitModel, sortType);
                    break;
                default:
                    break;
            }
            unitIconParent.gameObject.SetActive(true);
            removeIconParent.gameObject.SetActive(false);
        }

        public void SetRemove()
        {
            // The icons are created even on the remove path, so both click streams stay readable.
            CreateIcon();
            unitIconParent.gameObject.SetActive(false);
            removeIconParent.gameObject.SetActive(true);
        }

        public void CreateIcon()
        {
            // Each icon is created at most once per cell, so a cell reused by the scrolling grid
            // keeps its icons and only receives new data.
            if (UnitIcon == null)
            {
                UnitIcon = Jallalio.UI.UnitIcon.Create(unitIconParent);
                UnitIcon.GetComponent<RectTransform>().FixParent();
            }

            if (UnitRemoveIcon == null)
            {
                UnitRemoveIcon = Jallalio.Home.UnitRemoveIcon.Create(removeIconParent);
                UnitRemoveIcon.GetComponent<RectTransform>().FixParent();
            }
        }
    }
}
