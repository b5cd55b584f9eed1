/*
 * Forwards EventSystem drop, pointer enter and pointer exit callbacks on this object to UniRx
 * subjects. It also exposes its own transform as Parent for the area model.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace Jallalio.Utility.UI
{
	/// <summary>
	/// ドロップされるオブジェクトのエリア
	/// </summary>
	public class DroppableArea : MonoBehaviour, IDropHandler,IPointerExitHandler, IPointerEnterHandler 
	{
        public Subject<PointerEventData> onDrop = new Subject<PointerEventData>();
		public Subject<PointerEventData> onPointerEnter = new Subject<PointerEventData>();
		public Subject<PointerEventData> onPointerExit = new Subject<PointerEventData>();

		private void Awake()
		{
			// Parent is null until Awake runs, and DragAndDropAreaModel's two-argument constructor
			// reads it as baseParent.
			Parent = transform;
		}

		/// <summary>
		/// オブジェクトの親(RectTransform)
		/// </summary>
		public Transform Parent { get; private set; }

		public void OnDrop(PointerEventData eventData)
		{
			// Fires for any drop on this object, and the presenter's subscription filters it.
			onDrop.OnNext(eventData);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			onPointerEnter.OnNext(eventData);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			onPointerExit.OnNext(eventData);
		}
	}
}
