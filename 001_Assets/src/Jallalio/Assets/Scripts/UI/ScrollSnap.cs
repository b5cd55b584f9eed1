/*
 * Snaps the attached ScrollRect's content to multiples of horizontalSnap on the x axis and tweens
 * it there with DOTween over snapSpeed seconds. Drag callbacks set isDragging and isTouch. After a
 * drag ends, UpdatePos runs once, and then again on every scroll value change while isTouch stays
 * set. Right and Left step by whole snap widths and clear isTouch, so the moves they start do not
 * trigger snapping again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        private float snapSpeed = 0.2f;
        [SerializeField]
        private float horizontalSnap;
        [SerializeField]
        private float verticalSnap;

        private bool isDragging;
        private bool isTouch;

        private RectTransform uiTransform;
        public RectTransform UITransform {
            get {
                if (uiTransform == null) {
                    uiTransform = gameObject.GetComponent<RectTransform>();
                }

                return uiTransform;
            }
        }

        private ScrollRect scroll;
        public ScrollRect Scroll {
            get {
                if (scroll == null) {
                    scroll = gameObject.GetComponent<ScrollRect>();
                }

                return scroll;
            }
        }

        public float HorizontalSnap {
            get {
                return horizontalSnap;
            }
            set {
                horizontalSnap = value;
            }
        }

        public float VerticalSnap {
            get {
                return verticalSnap;
            }
            set {
                verticalSnap = value;
            }
        }

        /// <summary>
        /// How far the content can move left: content width minus viewport width, never below 0.
        /// With 1000 and 400 this gives 600, so x ranges from 0 to -600.
        /// </summary>
        private float HorizontalScrollMax {
            get {
                return Mathf.Max(0, Scroll.content.sizeDelta.x - Scroll.viewport.rect.width);
            }
        }

        private float VerticalScrollMax {
            get {
                return Mathf.Max(0, Scroll.content.sizeDelta.y - Scroll.viewport.rect.height);
            }
        }

        /// <summary>
        /// Moves toward x = 0 by count snap widths, stopping at 0. With snap 100 at x -50, Right(1)
        /// targets 0, not 50.
        /// </summary>
        public void Right(int count)
        {
            isTouch = false;

            Vector3 pos = Scroll.content.localPosition;
            pos.x = Mathf.Min(pos.x + horizontalSnap * count, 0);

            Scroll.content.DOLocalMoveX(pos.x, snapSpeed);
        }

        /// <summary>
        /// Moves toward -HorizontalScrollMax by count snap widths, stopping at that bound.
        /// </summary>
        public void Left(int count)
        {
            isTouch = false;

            Vector3 pos = Scroll.content.localPosition;
            pos.x = Mathf.Max(pos.x - horizontalSnap * count, -HorizontalScrollMax);

            Scroll.content.DOLocalMoveX(pos.x, snapSpeed);
        }

        private void Awake()
        {
            Scroll.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDestroy()
        {
            Scroll.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void UpdatePos()
        {
            if (isDragging) {
                return;
            }

            Vector3 pos = Scroll.content.localPosition;
            // 横
            if (Mathf.Abs(Scroll.velocity.x) < horizontalSnap && // 指定の速度より遅くなったら
                horizontalSnap > 0 && pos.x < 0f && -pos.x < HorizontalScrollMax) // スナップ距離が0より上ならば、0の位置に戻さないように

            {
                Scroll.velocity = new Vector2(0, Scroll.velocity.y); // 勢い
                // Offsetting by half a width and truncating toward zero rounds to the nearest
                // multiple: with snap 100, x -130 gives -1.8, index -1, target -100, while x -160
                // gives -2.1, target -200.
                int posIndex = (int)((pos.x - horizontalSnap * 0.5f) / horizontalSnap);
                pos.x = posIndex * horizontalSnap;
                Scroll.content.DOLocalMoveX(pos.x, snapSpeed);
            }
        }

        private void OnValueChanged(Vector2 scroll)
        {
            if (!isTouch) {
                return;
            }

            UpdatePos();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isTouch = true;
            isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDragging = false;
            UpdatePos();
        }
    }
}
