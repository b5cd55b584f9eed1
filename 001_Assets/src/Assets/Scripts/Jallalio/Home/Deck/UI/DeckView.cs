/*
 * Wraps one deck panel. It forwards the click streams, drag sources, drop areas and drag parent of
 * its serialized foundation UI, pushes unit data into that UI, and caches its own RectTransform
 * for slide animations.
 */
using Jallalio.Home.Deck.UI;
using Jallalio.UI;
using Jallalio.Utility.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Home.Deck
{
    public class DeckView : ViewBase
    {
        [SerializeField] DeckFoundationUI foundationUI;

        /// <summary>
        /// Marks which of the two panels currently shows the deck; DeckSelectViewBase sets and
        /// flips it.
        /// </summary>
        public bool isActive;

        public RectTransform RectTransform { get; private set; }

        public IObservable<int> OnOrganaize
        {
            get { return foundationUI.OnOrganaize; }
        }

        public IObservable<int> OnClickSpineUnit
        {
            get { return foundationUI.OnClickSpineUnit; }
        }

        public IEnumerable<DraggableComponent> Draggables
        {
            get { return foundationUI.Draggables; }
        }

        public IEnumerable<DroppableArea> droppableAreas
        {
            get { return foundationUI.DropAreas; }
        }

        public Transform DraggingObjectParent
        {
            get { return foundationUI.DraggingObjectParent; }
        }

        void Awake()
        {
            // RectTransform stays null until Awake has run.
            RectTransform = this.gameObject.GetComponent<RectTransform>();
        }

        public void SetDeckUnits(IEnumerable<DeckUnitDTO> unitDtos)
        {
            foundationUI.SetView(unitDtos);
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
}
