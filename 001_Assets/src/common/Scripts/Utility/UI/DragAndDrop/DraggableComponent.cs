/*
 * Turns Unity EventSystem drag callbacks on this UI object into UniRx subjects that the presenter
 * subscribes to. It also holds the RectTransform and AreaId that the presenter reads.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio.Utility.UI
{
	/// <summary>
	/// ドラッグアンドドロップ可能なオブジェクト
	/// </summary>
	public class DraggableComponent : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		public Subject<PointerEventData> onBeginDrag = new Subject<PointerEventData>();
		public Subject<PointerEventData> onDrag = new Subject<PointerEventData>();
		public Subject<PointerEventData> onEndDrag = new Subject<PointerEventData>();

		public RectTransform rectTransform;
		/// <summary>
		/// Id of the area this item sits in, which Drop uses as the source of a swap.
		/// </summary>
		public int AreaId;
		private void Awake()
		{
			// Cached in Awake, and null when the object has no RectTransform.
			rectTransform = GetComponent<RectTransform>();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			onBeginDrag?.OnNext(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			onDrag?.OnNext(eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			onEndDrag?.OnNext(eventData);
		}

		private void OnDestroy()
		{
			// Disposing the subjects ends the subscriptions tied to this object when it is
			// destroyed.
			onBeginDrag?.Dispose();
			onDrag?.Dispose();
			onEndDrag?.Dispose();
		}

	}
}
