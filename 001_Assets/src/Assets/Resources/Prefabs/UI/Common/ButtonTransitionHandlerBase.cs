/*
 * Base class for a button's press effect: ButtonEx forwards its four pointer events to these empty
 * virtual hooks, and subclasses keep their running tween in tweener.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio.UI
{
    public class ButtonTransitionHandlerBase : MonoBehaviour
    {
        protected Tweener tweener;

        public virtual void OnPointerDown(PointerEventData data) { }

        public virtual void OnPointerUp(PointerEventData data) { }

        public virtual void OnPointerEnter(PointerEventData data) { }

        public virtual void OnPointerExit(PointerEventData data) { }
    }
}
