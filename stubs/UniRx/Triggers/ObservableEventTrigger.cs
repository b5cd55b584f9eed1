// Stands in for UniRx.Triggers.ObservableEventTrigger: the drag events the EventSystem sends its object, as streams.
using System;
using UnityEngine.EventSystems;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx.Triggers
{
	/// <summary>
	/// Only the three drag events are streamed here; UniRx's trigger also streams pointer, drop,
	/// scroll, select and submit events.
	/// </summary>
	[UnityEngine.DisallowMultipleComponent]
	public class ObservableEventTrigger : ObservableTriggerBase, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		readonly RxSubjects.Subject<PointerEventData> onBeginDrag = new RxSubjects.Subject<PointerEventData>();
		readonly RxSubjects.Subject<PointerEventData> onDrag = new RxSubjects.Subject<PointerEventData>();
		readonly RxSubjects.Subject<PointerEventData> onEndDrag = new RxSubjects.Subject<PointerEventData>();

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { onBeginDrag.OnNext(eventData); }
		void IDragHandler.OnDrag(PointerEventData eventData) { onDrag.OnNext(eventData); }
		void IEndDragHandler.OnEndDrag(PointerEventData eventData) { onEndDrag.OnNext(eventData); }

		public IObservable<PointerEventData> OnBeginDragAsObservable() { return onBeginDrag; }
		public IObservable<PointerEventData> OnDragAsObservable() { return onDrag; }
		public IObservable<PointerEventData> OnEndDragAsObservable() { return onEndDrag; }
	}
}
