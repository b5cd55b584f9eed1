/*
 * Wires each DragAndDropAreaModel's UniRx subjects to the abstract drag handlers and keeps all
 * subscriptions in one CompositeDisposable. Models can be added before or after Init. After Init,
 * every Add and every Reset drops all subscriptions and subscribes the whole list again, so no
 * area is subscribed twice. Dispose ends all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace Jallalio.Utility.UI
{
	/// <summary>
	/// ドラッグ&ドロップ
	/// </summary>
	public abstract class DragAndDropPresenterBase : IDisposable
	{

		protected CompositeDisposable disposable;

		protected List<DragAndDropAreaModel> areaList = new List<DragAndDropAreaModel>();

		public void Add(Transform parent, int areaId, DraggableComponent draggableComponent, DroppableArea droppableArea)
		{
			areaList.Add(new DragAndDropAreaModel(parent, areaId, draggableComponent, droppableArea));

			// disposable is null only before Init, so an Add before then just queues the model.
			if (disposable != null)
			{
				// Clear disposes the current subscriptions but keeps the container usable for the
				// new ones.
				disposable.Clear();
				SetReaction();
			}
		}

		public void Add(DragAndDropAreaModel model)
		{
			areaList.Add(model);

			if (disposable != null)
			{
				disposable.Clear();
				SetReaction();
			}
		}

		public void Init()
		{
			disposable = new CompositeDisposable();
			SetReaction();
		}

		private void SetReaction()
		{
			areaList.ForEach(area =>
			{
				// Areas without a draggable only take drops, and every area's droppableArea must
				// be non-null. Begin is ignored while the area is already dragging, and a drop
				// onto the area whose own item is being dragged is ignored.
				if (area.draggableComponent != null)
				{
					//ドラッグ 開始, ドラッグ中, ドラッグ終了
					area.draggableComponent.onBeginDrag.Where(eventData => area.isDragging == false).Subscribe(eventData => BeginDrag(area, eventData)).AddTo(disposable);
					area.draggableComponent.onDrag
						.Subscribe(eventData => Dragging(area, eventData))
						.AddTo(disposable);
					area.draggableComponent.onEndDrag
						.Subscribe(eventData => EndDrag(area, eventData))
						.AddTo(disposable);
				}

				//値交換
				area.droppableArea.onDrop.Where(eventData => area.isDragging == false).Subscribe(eventData => Drop(area, eventData)).AddTo(disposable);
			});
		}

		protected virtual void Reset()
		{
			// A disposed CompositeDisposable disposes anything added later, so a new one is made
			// rather than the old one reused.
			disposable?.Dispose();
			disposable = new CompositeDisposable();
			SetReaction();
		}

		public void Dispose()
		{
			disposable?.Dispose();
		}

		internal abstract void BeginDrag(DragAndDropAreaModel model, PointerEventData eventData);
		internal abstract void Dragging(DragAndDropAreaModel model, PointerEventData eventData);
		internal abstract void EndDrag(DragAndDropAreaModel model, PointerEventData eventData);
		internal abstract void Drop(DragAndDropAreaModel model, PointerEventData eventData);
		
	}
}
