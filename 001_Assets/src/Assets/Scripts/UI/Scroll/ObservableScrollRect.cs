/*
 * Extends the standard ScrollRect so drag start, drag end and scroll-wheel events are also
 * published as UniRx streams, each carrying only a Unit signal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System; using UniRx;

public class ObservableScrollRect : ScrollRect
{
    private Subject<Unit> _onBeginDrag = new Subject<Unit>();
    /// <summary>
    /// AsObservable hides the subject, so outside code can subscribe but cannot push events.
    /// </summary>
    public IObservable<Unit> OnBeginDragAsObservable { get { return _onBeginDrag.AsObservable(); } }

    private Subject<Unit> _onEndDrag = new Subject<Unit>();
    public IObservable<Unit> OnEndDragAsObservable { get { return _onEndDrag.AsObservable(); } }

    private Subject<Unit> _onScroll = new Subject<Unit>();
    public IObservable<Unit> OnScrollAsObservable { get { return _onScroll.AsObservable(); } }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The base handler runs first, so subscribers see the scroll state after the normal drag
        // handling.
        base.OnBeginDrag(eventData);
        _onBeginDrag.OnNext(Unit.Default);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        _onEndDrag.OnNext(Unit.Default);
    }

    public override void OnScroll(PointerEventData data)
    {
        base.OnScroll(data);
        _onScroll.OnNext(Unit.Default);
    }

    protected override void OnDestroy()
    {
        // Each subject is released when the component is destroyed.
        if (_onBeginDrag != null) _onBeginDrag.Dispose();
        if (_onEndDrag != null) _onEndDrag.Dispose();
        if (_onScroll != null) _onScroll.Dispose();
    }
}
