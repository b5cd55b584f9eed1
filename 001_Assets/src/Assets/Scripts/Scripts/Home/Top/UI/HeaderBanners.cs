/*
 * Shows a looping strip of header banners with page dots, auto-scrolling and click navigation.
 * SetData filters the master banners into a ReactiveProperty, and the subscriptions made in Awake
 * react to it. Each new array rebuilds the loop list and dots, and snaps move the active dot. A
 * timer scrolls to the next banner while the strip is visible and idle, and banner clicks become
 * page transitions. All subscriptions last as long as this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Spy.Mypage.ResponseIndex.Types;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderBanners : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private HeaderBannerLoopList loopList = null;
        [SerializeField] private Transform parent = null;
        [SerializeField] private CanvasGroup canvasGroup = null;
        [SerializeField] private Jallalio.UI.PageDots pageDots = null;

        private const int MAX_VIEW_COUNT = 10;
        private const double AUTO_SCROLL_INTERVAL_TIME_SEC = 2.5;

        /// <summary>
        /// Starts as an empty array, so the subscription in Awake at once hides the list and dots
        /// until data arrives.
        /// </summary>
        private readonly ReactiveProperty<BannerData[]> bannerDataList = new ReactiveProperty<BannerData[]>(new BannerData[0]);


        private void Awake()
        {
            bannerDataList.Subscribe(bannerDatas => UpdateBanners(bannerDatas)).AddTo(this);

            // IndexOf compares through BannerData's IEquatable Equals, that is by image and order;
            // an unmatched banner gives -1.
            loopList.OnSnap.Select(d => Array.IndexOf(bannerDataList.Value, d))
                .Subscribe(index => pageDots.ActiveIndex = index)
                .AddTo(this);

            // Fires after 2.5 s of uninterrupted time in which the strip is visible and not being
            // dragged; a single banner is never auto-scrolled.
            ConditionSatisfiedInterval(AUTO_SCROLL_INTERVAL_TIME_SEC, () => root.activeInHierarchy && !loopList.Dragging)
                .Where(_ => bannerDataList.Value.Count() >= 2)
                .Subscribe(_ => loopList.ScrollToNext()).AddTo(this);

            // Switch drops the click streams of the old banner set when the loop list publishes a
            // new one. Clicks are ignored while the group is fully transparent, and at most one
            // per second is handled.
            loopList.Banners
                .Where(b => !b.IsNullOrNotAny())
                .Select(banners => banners.Select(b => b.OnClick).Merge())
                .Switch()
                .Where(_ => canvasGroup.alpha > 0)
                .ThrottleFirst(TimeSpan.FromSeconds(1.0))
                .Subscribe(data => OnClickBanner(data))
                .AddTo(this);
        }

        public void SetData(IEnumerable<MAppBanner> mAppBanners)
        {
            // Keeps banners whose period covers now, highest Order first, at most ten; for
            // example, twelve live banners with orders 1 to 12 show 12 down to 3.
            bannerDataList.Value = mAppBanners.Select(m => new BannerData(m))
                .Where(b => TimeEx.IsWithInPeriod(b.StartAt, b.EndAt))
                .OrderByDescending(b => b.Order)
                .Take(MAX_VIEW_COUNT)
                .ToArray();
        }

        private void UpdateBanners(BannerData[] bannerDatas)
        {
            if (bannerDatas.IsNullOrNotAny())
            {
                loopList.gameObject.SetActive(false);
                pageDots.gameObject.SetActive(false);
                return;
            }

            loopList.gameObject.SetActive(true);
            pageDots.gameObject.SetActive(true);

            // Resets the dots and the strip's scroll position so that a new set starts at its
            // first banner.
            pageDots.ActiveIndex = 0;
            parent.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            loopList.SetData(bannerDatas);
            pageDots.MaxCount = bannerDatas.Length;
        }

        private void OnClickBanner(BannerData data)
        {
            TransitionType type = (TransitionType)data.TransitionId;
            // The purchase shop opens through its own manager instead of a page transition.
            if (type == TransitionType.PurchaseShop)
            {
                ItemPurchase.ItemPurchaseManager.Open();
                return;
            }

            TransitionData transitionData = TransitionManager.GetTransitionData((TransitionType)data.TransitionId, data.TransitionValue);
            // A banner with no transition data does nothing when clicked.
            if (transitionData == null) return;

            transitionData.byAccordionMenu = true;
            HomePresenter.Instance.ChangePage(transitionData);
        }

        private IObservable<int> ConditionSatisfiedInterval(double notifySec, Func<bool> condition)
        {
            // progress and count sit outside Observable.Create, so all subscribers would share
            // them; only one subscription is made here.
            var progress = 0.0;
            var count = 0;
            return Observable.Create<int>(observer =>
            {
                return Observable.EveryUpdate()
                    .Select(_ => Time.deltaTime)
                    .Where(_ =>
                    {
                        var sate = condition();
                        // Any frame in which the condition fails restarts the wait from zero.
                        if (!sate) progress = 0.0;
                        return sate;
                    })
                    .Subscribe(dt =>
                    {
                        progress += dt;
                        if (progress >= notifySec)
                        {
                            // Time beyond notifySec is discarded; at 60 fps, about 150 satisfied
                            // frames in a row give one emission.
                            progress = 0.0;
                            observer.OnNext(++count);
                        }
                    });
            });
        }

        private void OnDestroy()
        {
            bannerDataList.DisposeSafe();
        }
    }

    public struct BannerData : IEquatable<BannerData>
    {
        public BannerData(MAppBanner mAppBanner) : this(mAppBanner.BannerImg, mAppBanner.Order,
            MasterDataUtil.StringToDateTime(mAppBanner.StartAt), MasterDataUtil.StringToDateTime(mAppBanner.EndAt), mAppBanner.TransitionId, mAppBanner.TransitionValue)
        {
        }
        public BannerData(string BannerImg, int Order, DateTime? StartAt, DateTime? EndAt, int TransitionId, int TransitionValue)
        {
            this.BannerImg = BannerImg;
            this.Order = Order;
            this.StartAt = StartAt;
            this.EndAt = EndAt;
            this.TransitionId = TransitionId;
            this.TransitionValue = TransitionValue;
        }
        public string BannerImg { get; private set; }
        public int Order { get; private set; }
        public DateTime? StartAt { get; private set; }
        public DateTime? EndAt { get; private set; }
        public int TransitionId { get; private set; }
        public int TransitionValue { get; private set; }
        /// <summary>
        /// Equality ignores period and transition, so banners with the same image and order count
        /// as equal.
        /// </summary>
        public bool Equals(BannerData bannerData) => BannerImg == bannerData.BannerImg && Order == bannerData.Order;
    }
}
