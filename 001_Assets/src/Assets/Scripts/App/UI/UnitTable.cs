/*
 * One deck slot. When it holds a unit it shows the style, weapon type, level and spying marker;
 * when it is empty it shows a balloon. It exposes the slot's background, spine parent and drop
 * area to the deck layout. Its organise button reports the slot index given through SetAreaId.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;
using Jallalio.TweenComponents;
using Jallalio.Utility.UI;

namespace Jallalio.Home.Deck.UI
{
	public class UnitTable : MonoBehaviour
	{
		[SerializeField]
		Transform background;
		public Transform Background { get { return background; } }

		[SerializeField]
		GameObject goBalloon;

		[SerializeField]
		GameObject goUIParent;

		[SerializeField]
		StyleIconImage styleIconImage;

		[SerializeField]
		WeaponTypeImage weaponTypeImage;

		[SerializeField]
		Text txtLv;

		[SerializeField]
		GameObject goSpying;

		[SerializeField]
		Transform spineParent;
		public Transform SpineParent { get { return spineParent; } }

		[SerializeField]
		DroppableArea droppableArea;
		public DroppableArea DropArea { get { return droppableArea; } }

		[SerializeField]
		ButtonEx btnOrganaize;

		public TweenLocalPosition BalloonTween
		{
			// Looked up with GetComponent on every access and may be null, which is why callers
			// use the null-conditional operator.
			get { return goBalloon.GetComponent<TweenLocalPosition>(); }
		}

		/// <summary>
		/// Assigned by the deck layout when it creates this slot's draggable.
		/// </summary>
		public DraggableComponent Draggable { get; set; }


		int areaId;

		public IObservable<int> OnOrganaize
		{
			// areaId is read when the click arrives, so the value set latest by SetAreaId is the
			// one reported.
			get { return btnOrganaize.OnClickAsObservable().Select(_ => areaId); }
		}

		public void SetAreaId(int areaId)
		{
			this.areaId = areaId;
		}

		public void SetView(int unitId, int style, int weaponType, int lv,bool isSpying)
		{
			// A unit ID of 0 marks an empty slot: the unit UI is hidden, the balloon is shown and
			// the spying marker is cleared.
			if(unitId != 0)
			{
				goUIParent.SetActive(true);
				goBalloon.SetActive(false);

				goSpying.SetActiveSafe(isSpying);

				styleIconImage.style.Value = style;
				weaponTypeImage.type.Value = weaponType;
				txtLv.text = 	string.Format("{0}", lv);

			}else
			{
				goUIParent.SetActive(false);
				goBalloon.SetActive(true);
				goSpying.SetActiveSafe(false);
			}
		}
	}
}
