/*
 * Lays out the deck's unit tables and a spine avatar for each slot. It exposes drag, drop,
 * organise and avatar-click streams to whoever drives the deck screen. SetView can be called
 * repeatedly. The first call for a slot creates its spine and a DraggableComponent, and later
 * calls reuse that spine and only swap the avatar. The avatar-click stream is rebuilt whenever the
 * spine collection changes size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Utility.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Deck.UI
{
	public class DeckFoundationUI : MonoBehaviour
	{
		public ReactiveCollection<DraggableComponent> Draggables { get; } = new ReactiveCollection<DraggableComponent>();
		/// <summary>
		/// Pairs a slot index with its spine. Entries are appended in slot order, so an entry's
		/// position equals its index.
		/// </summary>
		ReactiveCollection<Tuple<int, MenuSpineUnit>> menuSpineUnits = new ReactiveCollection<Tuple<int,MenuSpineUnit>>();


		[SerializeField]
		Transform backgroundParent;

		[SerializeField]
		UnitTable[] unitTables;
		public UnitTable[] UnitTables { get { return unitTables; } }

		[SerializeField]
		Transform draggingObjectParent;
		public Transform DraggingObjectParent { get { return draggingObjectParent; } }

		public IEnumerable<DroppableArea> DropAreas
		{
			get{ return UnitTables.Select(table => table.DropArea); }
		}

		/// <summary>
		/// Merges every table's organise clicks into one stream of area indices.
		/// </summary>
		public IObservable<int> OnOrganaize
		{
			get{ return unitTables.Select(table => table.OnOrganaize).Merge(); }
		}

		IObservable<int> onClickSpineUnit;
		public IObservable<int> OnClickSpineUnit
		{
			get
			{
				if (onClickSpineUnit == null)
				{
					// ObserveCountChanged(true) fires at once and again on every count change.
					// Each firing builds a merged stream of all current spines' clicks mapped to
					// their index, and Switch drops the previous one. Publish().RefCount() shares
					// one subscription among all observers.
					onClickSpineUnit = menuSpineUnits.ObserveCountChanged(true)
						.Select(_ => 
							menuSpineUnits.Select(t => 
								t.Item2.OnClick.Select(spine => t.Item1)).Merge())
						.Switch()
						.Publish()
						.RefCount();
				}
				return onClickSpineUnit;
			}
		}

		

		/// <summary>
		/// Walks the tables by index, taking the DTO at the same position. unitDtos is expected to
		/// have at least as many entries as there are tables.
		/// </summary>
		public void SetView(IEnumerable<DeckUnitDTO> unitDtos)
		{
			unitTables.ForEachWithIncr((i, unitTable) =>
				{
					var unitDto = unitDtos.ElementAtOrDefault(i); 				
					unitTable.Background.SetParent(backgroundParent);
					unitTable.BalloonTween?.SetTweenOnce();

					unitTable.SetAreaId(i);
					unitTable.SetView(unitDto.unitId, unitDto.style, unitDto.weaponType, unitDto.lv,unitDto.isSpying);

					var avatarName = unitDto.avatarName;

					// A spine already exists for this slot from an earlier call, so only its
					// avatar is replaced.
					if (menuSpineUnits.Count() > i)
					{
						var menuSpine = menuSpineUnits.ElementAt(i).Item2;
						menuSpine.SetUnit(avatarName, false);
						// An empty avatar name scales the spine to zero, hiding it without
						// destroying it.
						menuSpine.transform.localScale = string.IsNullOrEmpty(avatarName) ? Vector3.zero : Vector3.one;
					}
					else
					{
						var menuSpine = MenuSpineUnit.Create(unitTable.SpineParent, avatarName, false);

						var dragComponent = unitTable.SpineParent.gameObject.AddComponent<DraggableComponent>();
						unitTable.Draggable = dragComponent;
						// Each new draggable is published through Draggables so observers can hook
						// drag handling as slots are created.
						Draggables.Add(dragComponent);

						var item = new Tuple<int, MenuSpineUnit>(i, menuSpine);
						menuSpineUnits.Add(item);

						menuSpine.transform.localScale = string.IsNullOrEmpty(avatarName) ? Vector3.zero : Vector3.one;
					}
				});
		}

		void OnDestroy()
		{
			// Disposes both reactive collections when the object is destroyed.
			if (Draggables != null)Draggables.Dispose();
			if (menuSpineUnits != null)menuSpineUnits.Dispose();
		}
	}
}
