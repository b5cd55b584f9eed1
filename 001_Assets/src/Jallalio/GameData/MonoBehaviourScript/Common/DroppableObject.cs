/*
 * Drop target that raises UnityEvents when a DraggableObject enters, leaves or is dropped on it.
 * The DraggableObject must be dragging and share this GroupId. Each handler reads it from the
 * event's pointerDrag and applies the same checks before invoking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Jallalio.UI {
    public class DroppableObject : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

        [ SerializeField ] private int groupId;

        /// <summary>
        /// グループID
        /// </summary>
        public int GroupId {
            get { return groupId; }
            set {groupId = value;}
        }

        /// <summary>
        /// ドラッグオブジェクトがぶつかった時
        /// </summary>
        [ SerializeField ] private UnityEvent onPointEnter;

        /// <summary>
        /// ドラッグオブジェクトがぶつかった時に呼び出される
        /// </summary>
        public UnityEvent OnPointEnter {
            get { return onPointEnter; } 
        }

        /// <summary>
        /// ドラッグオブジェクトが離れた時
        /// </summary>
        [ SerializeField ] private UnityEvent onPointExit;

        /// <summary>
        /// ドラッグオブジェクトが離れた時に呼び出される
        /// </summary>
        public UnityEvent OnPointExit {
            get { return onPointExit;}
        }

        /// <summary>
        /// オブジェクトが同じ場所で離してドロップした時
        /// </summary>
        [ SerializeField ] private UnityEvent onDropObject;

        /// <summary>
        /// ドラッグオブジェクトがドロップされた時に呼び出される
        /// </summary>
        public UnityEvent OnDropObject {
            get { return onDropObject;}
        }

        /// <summary>
        /// Overwritten on every enter, exit and drop with whatever pointerDrag carries, even when
        /// the checks then fail, so it may hold a non-matching or null object.
        /// </summary>
        public DraggableObject CurrentDraggableObject {
            get { return currentDraggableObject; }
        }

        private DraggableObject currentDraggableObject;

        public void OnPointerEnter(PointerEventData pointerEventData) {

            if(pointerEventData.pointerDrag == null) {
                return;
            }

            // pointerDrag is the object that got the drag events, which is the original
            // DraggableObject even when a clone is what moves.
            currentDraggableObject = pointerEventData.pointerDrag.GetComponent<DraggableObject>();

            // A draggable that is only hovering before its drag has started, or that belongs to
            // another group, is ignored.
            if(currentDraggableObject == null || !currentDraggableObject.IsDragging || currentDraggableObject.GroupId != GroupId) {
                return;
            }

            OnPointEnter.Invoke();
        }

        public void OnPointerExit(PointerEventData pointerEventData) {

            if(pointerEventData.pointerDrag == null) {
                return;
            }

            currentDraggableObject = pointerEventData.pointerDrag.GetComponent<DraggableObject>();

            if(currentDraggableObject == null || !currentDraggableObject.IsDragging || currentDraggableObject.GroupId != GroupId) {
                return;
            }

            OnPointExit.Invoke();
        }

        public void OnDrop(PointerEventData pointerEventData) {

            // Same checks as enter and exit. IsDragging is still true here because DraggableObject
            // clears it one frame after its drag ends.
            currentDraggableObject = pointerEventData.pointerDrag.GetComponent<DraggableObject>();

            if(currentDraggableObject == null || !currentDraggableObject.IsDragging || currentDraggableObject.GroupId != GroupId) {
                return;
            }

            OnDropObject.Invoke();
        }

    }

}
