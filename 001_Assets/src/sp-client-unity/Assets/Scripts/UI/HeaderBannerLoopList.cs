/*
 * Drives an infinite snap scroll of header banners. SetData stores the data and sizes the scroll.
 * The scroll then calls OnSetupItem for each item and OnPostSetupItems at the end, which publishes
 * the banner components and requests an auto snap. The class also tracks dragging and can step to
 * the next banner.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.UI
{
    public class HeaderBannerLoopList : MonoBehaviour,
        IInfiniteScrollSetup
    {
        [SerializeField] InfiniteScrollSnap scroll;

        BannerData[] dtos;
        ReactiveProperty<HeaderBanner[]> banners = new ReactiveProperty<HeaderBanner[]>();

        public IReadOnlyReactiveProperty<HeaderBanner[]> Banners => banners;

        public IObservable<BannerData> OnSnap => scroll.OnSnap.Select(t => t.GetComponent<HeaderBanner>().BannerData);

        public bool Dragging { get; private set; }

        public void SetData(System.Collections.Generic.IEnumerable<BannerData> bannerDatas)
        {
            dtos = bannerDatas.ToArray();

            scroll.Init(bannerDatas.Count());

            // Each call to SetData adds another pair of subscriptions, kept until this object is
            // destroyed.
            scroll.OnBeginDrag.Subscribe(_ => Dragging = true).AddTo(this);
            scroll.OnEndDrag.Subscribe(_ => Dragging = false).AddTo(this);
        }

        public void ScrollToNext()
        {
            var current = scroll.CenterItem.GetComponent<HeaderBanner>();
            // For example, with 3 banners and the centre at index 2, next wraps to 0. A centre
            // that is not found gives -1, so next is 0.
            var index = Array.IndexOf(banners.Value, current);

            var next = index + 1;
            if (next >= banners.Value.Length)
            {
                next = 0;
            }

            if (next < 0)
            {
                next = banners.Value.Length - 1;
            }

            var item = banners.Value[next].transform;
            scroll.SnapTo(item.GetComponent<RectTransform>());
        }

        public void OnSetupItem(int itemIndex, GameObject obj)
        {
            var item = obj.GetComponent<HeaderBanner>();
            item.SetData(dtos[itemIndex]);
        }

        public void OnPostSetupItems()
        {
            banners.Value = scroll.itemList.Select(item => item.GetComponent<HeaderBanner>()).ToArray();
            scroll.ReserveAutoSnap();
        }

        void OnDestroy()
        {
            banners.DisposeSafe();
        }
    }
}
