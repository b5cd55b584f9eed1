/*
 * Connects deck slots to a replace-by-drag presenter. The setters store the sources, Init rebuilds
 * the presenter from them, and SetChangeAction attaches the swap callback.
 */
using Jallalio.Utility.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Home.Deck
{
	public class DragAndDropInDeck
	{
		IEnumerable<DraggableComponent> draggables;
		IEnumerable<DroppableArea> droppables;
		Transform draggingObjectParent;
		DragAndDropCharacterReplacePresenter presenter;

		public void SetDraggables(IEnumerable<DraggableComponent> draggables)
		{
			this.draggables = draggables;
		}

		public void SetDroppables(IEnumerable<DroppableArea> droppables)
		{
			this.droppables = droppables;
		}

		public void SetDraggingObjectParent(Transform parent)
		{
			this.draggingObjectParent = parent;
		}

		public void SetChangeAction(System.Action<int, int> changeAction)
		{
			presenter.OnChangeAction = changeAction;
		}

		public void Init()
		{
			if (presenter != null)
			{
				// Each Init disposes the previous presenter before building a new one, so repeated
				// SetView calls replace it.
				presenter.Dispose();
			}

			presenter = new DragAndDropCharacterReplacePresenter();
			presenter.SetMoveObjectParent(draggingObjectParent);

			var areaModels = new List<DragAndDropAreaModel>();
			droppables.ForEachWithIncr((i, droppable) =>
			{
				areaModels.Add(new DragAndDropAreaModel(i, droppable));
			});

			// Area ids are positional: the i-th draggable gets id i and pairs with the i-th
			// droppable. A null draggable leaves that area without one.
			draggables.ForEachWithIncr((i, draggable) =>
			{
				if (draggable != null)
				{
					draggable.AreaId = i;
				}
			});

			areaModels.ForEach(area =>
			{
				var draggable = draggables.Find(d => d != null && d.AreaId == area.areaId);
				if (draggable != null)
				{
					area.draggableComponent = draggable;
				}
			});

			areaModels.ForEach(area =>
			{
				presenter.Add(area);
			});

			// The presenter gets its screen-to-canvas size ratio from these two sizes.
			var screenSize = new Vector2(Screen.width, Screen.height);
			var canvasSize = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>().sizeDelta;
			presenter.SetScreenSizeRate(screenSize, canvasSize);
			presenter.Init();
		}

	}

}
