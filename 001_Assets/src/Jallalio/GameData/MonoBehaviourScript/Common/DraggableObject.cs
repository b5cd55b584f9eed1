/*
 * Lets a UI element be picked up and moved with the pointer, after either a long press or a first
 * drag delta past moveTrigger, and can move a scaled clone instead of itself. Pointer-down starts
 * a long-tap timer that calls BeginDrag. A drag that begins before the timer fires cancels it.
 * BeginDrag sets draggingObject, and IsDragging reports whether it is non-null; DroppableObject
 * checks IsDragging together with GroupId. While no drag is active, drag deltas go to a parent
 * ScrollRect once they exceed scrollBlockDragValue. Pointer-up or end-drag calls DragEnd, which
 * destroys the clone at once but clears the dragging state one frame later.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jallalio.UI {
    public class DraggableObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

        /// <summary>
        /// When false, every pointer and drag handler returns immediately, so no timer, drag,
        /// scroll forwarding or event happens.
        /// </summary>
        [SerializeField] private bool m_interactable = true;

        /// <summary>
        /// A DroppableObject reacts to this object only when its own GroupId equals this value.
        /// </summary>
        [ SerializeField ] private int groupId;

        /// <summary>
        /// 操作可能かどうか
        /// </summary>
        public bool interactable {
            set {
                m_interactable = value;
            }
            get { return m_interactable; }
        }

        /// <summary>
        /// グループID
        /// </summary>
        public int GroupId {
            get { return groupId; }
            set {groupId = value;}
        }

        /// <summary>
        /// When true, a drag movement can start the drag by itself without waiting for the long
        /// tap.
        /// </summary>
        [ SerializeField ] private bool isDragTrigger;

        /// <summary>
        /// Per-axis minimum delta of a single drag event that starts a drag; an axis set to zero or
        /// below never triggers. Example: with (1,1), a delta of (0.4, 2) triggers on y.
        /// </summary>
        [SerializeField] private Vector2Int moveTrigger = new Vector2Int(1, 1);
        /// <summary>
        /// Per-axis delta that a single drag event must strictly exceed before the parent
        /// ScrollRect receives OnDrag. With (5,5), a delta of (5,0) does not start scrolling but
        /// (6,0) does.
        /// </summary>
        [SerializeField] private Vector2Int scrollBlockDragValue = new Vector2Int(5, 5);

        /// <summary>
        /// ドラッグ開始と判定する移動量
        /// </summary>
        public Vector2Int MoveTrigger {
            get { return moveTrigger; }
            set { moveTrigger = value; }
        }

        /// <summary>
        /// スクロール開始と判定する移動量
        /// </summary>
        public Vector2Int ScrollBlockDragValue {
            get { return scrollBlockDragValue; }
            set { scrollBlockDragValue = value; }
        }

        /// <summary>
        /// 開始と同時にオブジェクトに追従させるトリガーにするかどうか
        /// </summary>
        public bool IsDragTrigger {
            get { return isDragTrigger; }
            set {isDragTrigger = value;}
        }

        [SerializeField] private bool isLongTapTrigger = true;

        /// <summary>
        /// 長タップでトリガーにするかどうか
        /// </summary>
        public bool IsLongTapTrigger {
            get { return isLongTapTrigger; }
            set { isLongTapTrigger = value; }
        }

        /// <summary>
        /// Seconds the pointer must stay down, without a drag beginning, before BeginDrag runs.
        /// </summary>
        [SerializeField] private float longTapTime = 0.5f;

        /// <summary>
        /// 長タップの時間
        /// </summary>
        public float LongTapTime {
            get { return longTapTime; }
            set { longTapTime = value; }
        }

        /// <summary>
        /// When true the clone is moved and the original stays in place; when false this transform
        /// itself moves.
        /// </summary>
        [SerializeField] private bool isCreateClone = true;

        /// <summary>
        /// ドラッグ時に自身を複製して使用するかどうか
        /// </summary>
        public bool IsCreateClone {
            get { return isCreateClone; }
            set { isCreateClone = value; }
        }

        /// <summary>
        /// Factor applied to the clone's starting localScale by a tween, e.g. a scale of 1 grows to
        /// 1.1 over scaleAnimeTime.
        /// </summary>
        [SerializeField] private float cloneScale = 1.1f;

        /// <summary>
        /// 複製時のスケール値
        /// </summary>
        public float CloneScale {
            get { return cloneScale; }
            set { cloneScale = value; }
        }

        /// <summary>
        /// When null the clone is parented to this object's own parent.
        /// </summary>
        [SerializeField] private RectTransform cloneParent;

        /// <summary>
        /// 複製後のオブジェクトの親
        /// </summary>
        public RectTransform CloneParent {
            get { return cloneParent; }
            set { cloneParent = value; }
        }

        [SerializeField] private float scaleAnimeTime = 0.20f;

        /// <summary>
        /// スケール時のかかる時間
        /// </summary>
        public float ScaleAnimeTime {
            get { return scaleAnimeTime; }
            set { scaleAnimeTime = value; }
        }

        /// <summary>
        /// ドラッグが開始した時
        /// </summary>
        [ SerializeField ] private UnityEvent onStartDrag;

        /// <summary>
        /// ドラッグで呼ばれる
        /// </summary>
        public UnityEvent OnStartEnter {
            // Raised from BeginDrag each time a drag starts, whether by long tap or by movement.
            get { return onStartDrag;}
        }

        /// <summary>
        /// ドラッグ中の時
        /// </summary>
        [SerializeField] private UnityEvent onMoveDrag;

        /// <summary>
        /// ドラッグ中常に呼ばれる
        /// </summary>
        public UnityEvent OnMoveDrag {
            // Raised after each OnDrag that moves an already dragging transform; the move that
            // starts a drag does not raise it.
            get { return onMoveDrag;}
        }

        /// <summary>
        /// ドラッグが終了した時
        /// </summary>
        [ SerializeField ] private UnityEvent onDragFinish;

        /// <summary>
        /// ドラッグ終了時に呼ばれる
        /// </summary>
        public UnityEvent OnDragFinish {
            // Raised from DragEnd after the clone is destroyed but before IsDragging turns false,
            // so listeners still see IsDragging as true.
            get { return onDragFinish;}
        }

        /// <summary>
        /// The transform that drag deltas move: the clone or this object. It is non-null from
        /// BeginDrag until one frame after DragEnd.
        /// </summary>
        private Transform draggingObject;

        public bool IsDragging {
            get {
                return draggingObject != null;
            }
        }

        /// <summary>
        /// Exists only between CreateClone and DragEnd.
        /// </summary>
        private GameObject cloneObject = null;

        /// <summary>
        /// Set on the first OnDrag of a gesture even when the threshold is not met. After that,
        /// OnDrag skips the moveTrigger test, so movement is checked only on that first event.
        /// OnBeginDrag and DragEnd reset it.
        /// </summary>
        private bool isDragged = false;
        /// <summary>
        /// Latched true once one drag event exceeds scrollBlockDragValue, and reset in OnBeginDrag,
        /// so scrolling continues through small later deltas.
        /// </summary>
        private bool isScroll = false;
        /// <summary>
        /// Stops DragEnd from running twice during its one-frame gap, e.g. OnPointerUp followed by
        /// OnEndDrag.
        /// </summary>
        private bool isDragEnding = false;

        /// <summary>
        /// Looked up on every access. GetComponentInParent also checks this GameObject itself.
        /// </summary>
        private UnityEngine.UI.ScrollRect ParentScrollRect {
            get {
                return gameObject.GetComponentInParent<ScrollRect>();
            }
        }

        private void CreateClone() {

            cloneObject =  GameObject.Instantiate(gameObject);
            // Instantiate copies this component too; removing it keeps the clone from acting as a
            // second draggable.
            Destroy(cloneObject.GetComponent<DraggableObject>());
            // With cloneParent null this falls back to the original's parent. Position is set
            // after parenting, so the clone appears exactly over the original.
            cloneObject.transform.SetParent(cloneParent != null ? cloneParent : transform.parent);
            // Last sibling draws on top of the other children of the same parent.
            cloneObject.transform.SetAsLastSibling();
            cloneObject.transform.position = transform.position;
            cloneObject.transform.localScale = transform.localScale;
            cloneObject.transform.localRotation = transform.localRotation;
            cloneObject.transform.DOScale(cloneObject.transform.localScale * cloneScale, ScaleAnimeTime );

            // With raycasts not blocked, the pointer reaches targets under the clone, so
            // DroppableObject handlers can fire while the clone follows the pointer.
            var canvasGroup = cloneObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;

        }

        private void BeginDrag() {

            // Covers a long tap firing after movement has already started a drag, so a second
            // clone is never made.
            if( IsDragging ) {
                return;
            }

            if (isCreateClone) {
                CreateClone();
                draggingObject = cloneObject.transform;
            }
            else {
                draggingObject = transform;
            }

            isDragged = false;

            OnStartEnter.Invoke();

        }

        private void DragEnd() {

            // Returns when no drag is active or an end is already pending.
            if (!IsDragging || isDragEnding) {
                return;
            }
            isDragEnding = true;

            if (cloneObject != null) {
                Destroy(cloneObject);
                cloneObject = null;
            }

            OnDragFinish.Invoke();

            // Clearing waits one frame, so handlers that run later in the same release, such as
            // DroppableObject.OnDrop, still see IsDragging as true.
            Observable.TimerFrame( 1 ).Subscribe( _ => {
                draggingObject  = null;
                isDragged = false;
                isDragEnding = false;
            } );

        }

        private System.IDisposable clickDisposable;

        public void OnPointerUp(PointerEventData pointerEventData) {

            if (!interactable) {
                return;
            }

            // Releasing before longTapTime cancels the pending long tap, so a short tap never
            // starts a drag.
            if( clickDisposable != null ) {
                clickDisposable.Dispose();
                clickDisposable = null;
            }
            DragEnd();

        }

        public void OnPointerDown(PointerEventData pointerEventData) {

            if (!interactable) {
                return;
            }

            if( !IsLongTapTrigger ) {
                return;
            }

            // Fires BeginDrag once after longTapTime seconds unless pointer-up or begin-drag
            // disposes it first. AddTo disposes it if the GameObject is destroyed.
            clickDisposable = Observable.Timer( System.TimeSpan.FromSeconds( longTapTime ) ).Subscribe( _ => {
                BeginDrag();
            } ).AddTo( gameObject );

        }

        public void OnBeginDrag(PointerEventData pointerEventData) {

            if (!interactable) {
                return;
            }

            // Forwarded so a parent ScrollRect records the drag start even though this object
            // takes the drag events.
            var scrollRect = ParentScrollRect;
            if(scrollRect != null){
                scrollRect.OnBeginDrag(pointerEventData);
            }

            isScroll = false;

            isDragged = false;

            // Movement that starts a drag before the long tap completes cancels the long tap.
            if( clickDisposable != null ) {
                clickDisposable.Dispose();
                clickDisposable = null;
            }

        }

        public void OnDrag(PointerEventData pointerEventData) {

            if (!interactable) {
                return;
            }
            // ドラッグしてない状態で動いたなら、追従する
            if (!isDragged && !IsDragging) {

                // With IsDragTrigger off and no drag active, the event is dropped entirely,
                // including scroll forwarding.
                if(!IsDragTrigger) {
                    return;
                }

                // Set before the threshold test, so a first event below moveTrigger sends the rest
                // of the gesture to the scroll branch.
                isDragged = true;

                bool xDragged = moveTrigger.x > 0 && Mathf.Abs(pointerEventData.delta.x) >= Mathf.Abs(moveTrigger.x);
                bool yDragged = moveTrigger.y > 0 && Mathf.Abs(pointerEventData.delta.y) >= Mathf.Abs(moveTrigger.y);

                if(!xDragged && !yDragged) {
                    return;
                }

                BeginDrag();
                // Applies the triggering delta right away so the object does not lag one event
                // behind the pointer.
                draggingObject.position = draggingObject.position + (Vector3)pointerEventData.delta;
                return;
            }
            else {

                if (draggingObject != null) {

                    // Adds the pointer's per-event delta to the world position of the clone or
                    // original.
                    draggingObject.position = draggingObject.position + (Vector3)pointerEventData.delta;
                    OnMoveDrag.Invoke();
                }
                else {

                    // No drag is active, so the gesture is treated as a possible scroll of the
                    // parent ScrollRect.
                    var scrollRect = ParentScrollRect;
                    if(scrollRect != null){

                        var xJudge = Mathf.Abs( pointerEventData.delta.x ) > scrollBlockDragValue.x;
                        var yJudge = Mathf.Abs( pointerEventData.delta.y ) > scrollBlockDragValue.y;

                        if( !isScroll ) {

                            if( xJudge || yJudge ) {
                                isScroll = true;
                            }

                        }

                        if( isScroll ) {
                            scrollRect.OnDrag( pointerEventData );
                        }

                    }

                }

            }

        }

        public void OnEndDrag(PointerEventData pointerEventData) {

            if (!interactable) {
                return;
            }

            // Always forwarded, so the ScrollRect ends its drag whether or not it received OnDrag.
            var scrollRect = ParentScrollRect;
            if(scrollRect != null){
                scrollRect.OnEndDrag(pointerEventData);
            }

            DragEnd();

        }

        void OnDestroy() {

            // Cancels a long-tap timer still pending when the component is destroyed.
            if( clickDisposable != null ) {
                clickDisposable.Dispose();
            }

        }
    }
}
