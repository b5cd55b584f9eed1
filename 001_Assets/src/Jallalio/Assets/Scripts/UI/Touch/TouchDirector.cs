/*
 * Gesture helpers that turn raw input into callbacks: pinch distance deltas, swipe deltas within
 * one drag, and a tap gated by a prepare flag. A UI handler base logs every pointer and drag
 * event. Each helper keeps its previous sample between calls and is reset when its gesture ends.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio.UI.Touch
{
    public class OperatePinch
    {
        private float? beforeDistance;

        private Vector3 touchPosition1;
        private Vector3 touchPosition2;

        private readonly Action<float> OnPinchAction;

        public OperatePinch(Action<float> action)
        {
            this.OnPinchAction = action;
        }

        /// <summary>
        /// Call once per frame with the current touch count. Fewer than two touches clears the
        /// stored distance, so the first frame of a new pinch only records and reports nothing.
        /// </summary>
        public void Pinch(int touchCount)
        {
            if (touchCount < 2) {
                Reset();
                return;
            }

            TouchPhase phase1 = TouchExtensions.GetTouch(0);
            TouchPhase phase2 = TouchExtensions.GetTouch(1);

            // A touch in any other phase, such as Stationary, keeps its last stored position.
            if (phase1 == TouchPhase.Began || phase1 == TouchPhase.Moved) {
                this.touchPosition1 = TouchExtensions.GetTouchPosition(0);
            }

            if (phase2 == TouchPhase.Began || phase2 == TouchPhase.Moved) {
                this.touchPosition2 = TouchExtensions.GetTouchPosition(1);
            }

            var currentDistance = Vector2.Distance(this.touchPosition1, this.touchPosition2);
            if (beforeDistance.HasValue) {
                // Positive when the fingers spread: 100 last frame and 120 now report +20.
                var delta = currentDistance - beforeDistance;
                if (delta != null) {
                    this.OnPinchAction?.Invoke(delta.Value);
                }
            }

            beforeDistance = currentDistance;
        }


        public void Reset()
        {
            beforeDistance = null;
        }
    }

    public class OperateSwipe
    {
        private Vector2? touchPosition;

        private readonly Action<Vector3> OnSwipeAction;

        public OperateSwipe(Action<Vector3> action)
        {
            this.OnSwipeAction = action;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            touchPosition = eventData.position;
        }

        /// <summary>
        /// Reports previous minus current position, so a move from (100,50) to (110,50) sends
        /// (-10,0). Without a prior BeginDrag, the first call only records.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (this.touchPosition.HasValue) {
                var delta = (this.touchPosition.Value - eventData.position);
                this.OnSwipeAction?.Invoke(delta);
            }
            touchPosition = eventData.position;
        }

        /// <summary>
        /// Clearing here keeps the next drag from measuring against this drag's last point.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            ResetPosition();
        }

        public void ResetPosition()
        {
            touchPosition = null;
        }
    }

    public class OperateTap
    {
        private Action onTap;
        private bool prepare;

        public OperateTap(Action onTap)
        {
            this.onTap = onTap;
        }

        public void SetPrepare()
        {
            this.prepare = true;
        }

        public void CancelPrepare()
        {
            this.prepare = false;
        }

        /// <summary>
        /// Fires only while prepare is set. Tap does not clear it, so repeated taps keep firing
        /// until CancelPrepare.
        /// </summary>
        public void Tap()
        {
            if (this.prepare) {
                onTap?.Invoke();
            }
        }
    }

    /// <summary>
    /// Each handler only logs the event name; subclasses override the ones they use.
    /// </summary>
    public class TouchHandlerBase : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Debug.Log("BeginDrag");
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Debug.Log("Drag");
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Debug.Log("EndDrag");
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("PointerDown");
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("PointerUp");
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Debug.Log("PointerEnter");
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Debug.Log("PointerExit");
        }
    }
}
