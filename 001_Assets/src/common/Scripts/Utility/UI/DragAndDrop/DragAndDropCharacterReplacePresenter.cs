/*
 * Lets UI items be dragged between slots and reports each swap. DragAndDropAreaModel holds one
 * slot's parent transform, drop area, optional draggable and drag state, and the base class routes
 * each model's events here. BeginDrag lifts the item under moveObjectParent, tilts and shrinks it,
 * and stops it blocking raycasts. Dragging makes the item follow the pointer, and Drop reports
 * source and destination ids through OnChangeAction. EndDrag puts the item back in its own slot
 * and rebuilds the subscriptions. SetMoveObjectParent and SetScreenSizeRate must be called before
 * a drag starts.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace Jallalio.Utility.UI
{
	public class DragAndDropAreaModel
	{
		/// <summary>
		/// オブジェクトの親(RectTransform)
		/// </summary>
		public Transform baseParent;

		public int areaId;
		public DraggableComponent draggableComponent;

		/// <summary>
		/// ドラッグ時のオブジェクトのコピーたち
		/// </summary>
		public GameObject clone;

		public DroppableArea droppableArea;

		public bool isDragging;

		public Vector2 dragBeginPosition = Vector2.zero;

		public DragAndDropAreaModel(Transform parent, int areaId, DraggableComponent draggableComponent, DroppableArea droppableArea)
		{
			this.baseParent = parent;
			this.areaId = areaId;
			this.draggableComponent = draggableComponent;
			this.droppableArea = droppableArea;
		}

		public DragAndDropAreaModel(int areaId, DroppableArea droppableArea)
		{
			// Parent is assigned in DroppableArea.Awake, so this constructor must run after that
			// Awake. draggableComponent stays null until the caller sets it.
			this.baseParent = droppableArea.Parent;
			this.areaId = areaId;
			this.droppableArea = droppableArea;
		}
	}

   	public class DragAndDropCharacterReplacePresenter : DragAndDropPresenterBase
	{
		/// <summary>
		/// Receives (source area id, destination area id) on each drop that finds a
		/// DraggableComponent.
		/// </summary>
		public Action<int, int> OnChangeAction;

		/// <summary>
		/// ドラッグ中に親を書き換え、ドラッグ範囲の制限を避ける 
		/// </summary>
		private Transform moveObjectParent;
		/// <summary>
		/// Canvas units per screen pixel on each axis. It stays zero until SetScreenSizeRate runs,
		/// and while it is zero Move ignores pointer movement.
		/// </summary>
		private Vector2 rateSize;

		/// <summary>
		/// ドラッグ中の回転
		/// </summary>
		private Tweener angleTweener;
		private Vector3 DraggingEulerAngles = new Vector3(0, 0, 15);

		/// <summary>
		///  ドラッグ中の拡大率
		/// </summary>
		private Vector3 DraggingScale = new Vector3(0.85f, 0.85f, 0.85f);

		/// <summary>
		/// Static, so every presenter instance shares it. Drop sets it so that the EndDrag that
		/// follows skips the cancel sound.
		/// </summary>
		private static bool endSePlayed = false;

		public void SetScreenSizeRate(Vector2 displaySize, Vector2 canvasSize)
		{
			// Example: a 1080x1920 canvas on a 540x960 display gives (2, 2).
			rateSize = canvasSize / displaySize;
		}

		public void SetMoveObjectParent(Transform moveObjectParent)
		{
			this.moveObjectParent = moveObjectParent;
		}

		internal override void BeginDrag(DragAndDropAreaModel model, PointerEventData eventData)
		{
			SoundManager.Instance.PlaySE(SE.TabChange);
			model.isDragging = true;
			// pressPosition is the screen point where the press began, and Move measures its
			// offset from it.
			model.dragBeginPosition = eventData.pressPosition;
			model.draggableComponent.transform.SetParent(moveObjectParent);
			model.draggableComponent.transform.localEulerAngles = DraggingEulerAngles;
			model.draggableComponent.transform.localScale = DraggingScale;
			var canvasGroup = model.draggableComponent.gameObject.GetOrAddComponent<CanvasGroup>();
			// With raycasts off, the pointer reaches the DroppableArea under the item, so that
			// area's OnDrop fires.
			canvasGroup.blocksRaycasts = false;
		}

		internal override  void Dragging(DragAndDropAreaModel model, PointerEventData eventData)
		{
			Move(model, eventData);
		}

		/// <summary>
		/// Endキャラ交換などで使う
		/// </summary>
		internal override void EndDrag(DragAndDropAreaModel model, PointerEventData eventData)
		{
			// Unity's input module sends OnDrop before OnEndDrag, so a successful drop has already
			// set the flag by now. A release outside any area plays the cancel sound.
			if (!endSePlayed)
			{
				SoundManager.Instance.PlaySE(SE.Cancel);
			}
			endSePlayed = false;

			model.isDragging = false;
			// Returns the item to its own slot whether or not a swap happened, leaving any
			// rearranging to OnChangeAction's handler.
			model.draggableComponent.transform.SetParent(model.baseParent);
			model.draggableComponent.rectTransform.localPosition = Vector3.zero;
			model.draggableComponent.transform.localEulerAngles = new Vector3(0, 0, 0);
			model.draggableComponent.transform.localScale = Vector3.one;

			var canvasGroup = model.draggableComponent.gameObject.GetOrAddComponent<CanvasGroup>();
			canvasGroup.blocksRaycasts = true;
			// Rebuilds every subscription of this presenter after each drag.
			Reset();
		}

		internal override void Drop(DragAndDropAreaModel model, PointerEventData eventData)
		{
			// With no drag object there is nothing to swap, and the sound flag stays clear.
			if (eventData.pointerDrag == null) 
			{
				return;
			}

			SoundManager.Instance.PlaySE(SE.TabChange);
			endSePlayed = true;

			var draggableComponent = eventData.pointerDrag.GetComponent<DraggableComponent>();
			if (draggableComponent != null)
			{
				// The source id comes from the dragged component's AreaId and the destination from
				// the receiving area. Those AreaIds must therefore match areaId values in
				// areaList.
				var srcAreaId = draggableComponent.AreaId;
				var destAreaId = model.areaId;
				ChangeObject(srcAreaId, destAreaId);

				var canvasGroup = draggableComponent.gameObject.GetOrAddComponent<CanvasGroup>();
				canvasGroup.blocksRaycasts = true;
			}
		}

		/// <summary>
		/// オブジェクトの入れ替え
		/// </summary>
		/// <param name="srcAreaId">Source area identifier.</param>
		/// <param name="destAreaId">Destination area identifier.</param>
		private void ChangeObject(int srcAreaId, int destAreaId)
		{
			Debug.LogFormat("ChangeObject; srcAreaId = {0} : destAreaId = {1}", srcAreaId, destAreaId);
			var srcModel = areaList.Find(area => area.areaId == srcAreaId);

			// The callback runs before the source item is put back into its slot.
			OnChangeAction?.Invoke(srcAreaId, destAreaId);

			srcModel.draggableComponent.transform.SetParent(srcModel.baseParent);
			srcModel.draggableComponent.transform.ResetTRS();
		}

		
		private void Move(DragAndDropAreaModel model, PointerEventData pointerEventData)
		{
			if (model.draggableComponent != null)
			{
				// Example: rateSize (2, 2) and a pointer 10 pixels right of the press point give
				// an offset of (20, 0).
				var newSize = (pointerEventData.position - model.dragBeginPosition) * rateSize;
				// Adds the local position of the slot's parent's parent, so the offset starts from
				// that point in moveObjectParent's space.
				var onPartsPosition = (Vector2)model.baseParent.parent.localPosition;
				newSize = newSize + onPartsPosition;
				model.draggableComponent.rectTransform.localPosition = new Vector3(newSize.x, newSize.y, 0);
			}
		}
	}
}
