// A horizontal scroll list that lays out one copy of its item per entry, has them set up through the
// IInfiniteScrollSetup beside it (or above it, where the list holding it is a parent), and snaps the item nearest the centre into place after a drag or when set up (animated, so the lists
// subscribe to the snap after Init).
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.Home
{
    public class InfiniteScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform itemBase;
        [SerializeField] private float snapDuration = 0.2f;

        /// <summary>
        /// Init destroys and rebuilds these instantiated copies.
        /// </summary>
        public List<RectTransform> itemList = new List<RectTransform>();

        private readonly Subject<RectTransform> onSnap = new Subject<RectTransform>();
        private readonly Subject<Unit> onBeginDrag = new Subject<Unit>();
        private readonly Subject<Unit> onEndDrag = new Subject<Unit>();
        /// <summary>
        /// The content-space x that counts as the centre, taken from Init's offset.
        /// </summary>
        private float centerX;
        private Tweener snapTween;

        public ScrollRect ScrollRect => scrollRect;
        public IObservable<RectTransform> OnSnap => onSnap;
        public IObservable<Unit> OnBeginDrag => onBeginDrag;
        public IObservable<Unit> OnEndDrag => onEndDrag;

        public RectTransform CenterItem
        {
            // Picks the item whose on-screen x (content x plus item x) is closest to centerX, or
            // null when there are none. With items at 0, 200 and 400, content x -230 and centerX
            // 0, the distances are 230, 30 and 170, so the item at 200 is chosen.
            get { return itemList.OrderBy(item => Mathf.Abs(scrollRect.content.anchoredPosition.x + item.anchoredPosition.x - centerX)).FirstOrDefault(); }
        }

        /// <summary>
        /// Items sit at i * itemBase width, and itemBase itself is hidden. Each setup found in this
        /// object or its parents, inactive ones included, gets OnSetupItem(index, item) per item,
        /// then OnPostSetupItems once after all of them.
        /// </summary>
        public void Init(int count, float offset = 0f, int viewWidth = 0)
        {
            centerX = offset;
            // Destroy takes effect at the end of the frame, so the list is cleared here to keep
            // CenterItem from seeing old items.
            itemList.ForEach(item => Destroy(item.gameObject));
            itemList.Clear();
            itemBase.gameObject.SetActive(false);
            var width = itemBase.rect.width;
            var setups = GetComponentsInParent<IInfiniteScrollSetup>(true);
            for (var i = 0; i < count; i++)
            {
                var item = Instantiate(itemBase, scrollRect.content);
                item.gameObject.SetActive(true);
                item.anchoredPosition = new Vector2(i * width, itemBase.anchoredPosition.y);
                itemList.Add(item);
                setups.ForEach(setup => setup.OnSetupItem(itemList.Count - 1, item.gameObject));
            }
            setups.ForEach(setup => setup.OnPostSetupItems());
        }

        public void SnapTo(RectTransform target)
        {
            snapTween?.Kill();
            // Tweens content x to centerX minus the target's x; for example, centerX 0 and a
            // target at 400 give -400. onSnap fires only on completion, so a killed tween emits
            // nothing.
            snapTween = DOTween.To(() => scrollRect.content.anchoredPosition.x, SetContentX, centerX - target.anchoredPosition.x, snapDuration)
                .OnComplete(() => onSnap.OnNext(target));
        }

        public void SnapToImmediate(RectTransform target)
        {
            snapTween?.Kill();
            SetContentX(centerX - target.anchoredPosition.x);
            // Emits synchronously, unlike SnapTo.
            onSnap.OnNext(target);
        }

        public void AutoSnap()
        {
            if (itemList.Count > 0)
            {
                SnapTo(CenterItem);
            }
        }

        public void ReserveAutoSnap()
        {
            // Snaps one frame later. AddTo drops the pending snap if this GameObject is destroyed
            // first.
            Observable.NextFrame().Subscribe(_ => AutoSnap()).AddTo(this);
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            // Kills any running snap so the tween does not fight the drag.
            snapTween?.Kill();
            onBeginDrag.OnNext(Unit.Default);
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            // OnEndDrag is emitted before the snap begins.
            onEndDrag.OnNext(Unit.Default);
            if (itemList.Count > 0)
            {
                SnapTo(CenterItem);
            }
        }

        private void SetContentX(float x)
        {
            scrollRect.content.anchoredPosition = new Vector2(x, scrollRect.content.anchoredPosition.y);
        }
    }
}
