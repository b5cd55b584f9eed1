/*
 * Lays out a scrolling list of spy offer panels, shows the available count and a midnight reset
 * countdown, and exposes each panel's start event as one stream. The panels are pooled by
 * position: SetContents hides all of them, then reuses or appends one per data item, and OnStart
 * follows the panel collection as it grows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio;
using Jallalio.Model;
using Jallalio.Home.Expedition.UI;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionSelectView : ViewBase
    {
        [SerializeField]
        private ScrollRect scrollview;

        [SerializeField]
        private ContentSizeFitter fitter;

        [SerializeField]
        private RectTransform contentParent;

        [SerializeField]
        private Text txtReloadTimer;

        [SerializeField]
        private Text txtAvailableCount;

        [SerializeField]
        private GameObject goNoData;

        [SerializeField]
        private SubscriptionTerm subscriptionTermUI;

        public ReactiveCollection<OfferContent> contents = new ReactiveCollection<OfferContent>();

        public static ExpeditionSelectView Create()
        {
            string path = "Prefabs/UI/Expedition/ExpeditionSelectView";

            var ret = UICreator.CreatePage<ExpeditionSelectView>(path);
            // Init must run before OnStart is read, because it is the only place that assigns the
            // stream.
            ret.Init();

            return ret;
        }

        public SubscriptionTerm SubscriptionTermUI { get { return subscriptionTermUI; } }

        public IObservable<System.Tuple<int, int>> OnStart { get; private set; }

        private void Init()
        {
            // ObserveCountChanged(true) also emits on subscribe, so the merge covers the panels
            // present at that moment. Each later count change rebuilds the merge, and Switch drops
            // the old one. Publish with RefCount shares one upstream subscription among all
            // subscribers.
            OnStart = contents.ObserveCountChanged(true)
                .Select(_ => contents.Select(icon => icon.OnStart).Merge())
                .Switch()
                .Publish()
                .RefCount();
        }

        public virtual void SetView(ExpeditionModel model)
        {
            // The fitter stays off while the panels are toggled and is turned back on one frame
            // later, after layout has run.
            fitter.enabled = false;

            SetContents(model.DisplayList);

            var count = model.CurrentCount;
            var maxCount = model.MaxCount;

            txtAvailableCount.text = string.Format("{0}/{1}", 
                count.ToString().ToWaterMelon(), maxCount);

            //レイアウト計算を走らせるため
            Observable.TimerFrame(1).Take(1)
                .Subscribe(_ =>
                {
                    fitter.enabled = true;
                })
                .AddTo(gameObject);
        }

        protected virtual void SetContents(IEnumerable<UserSpyModel> data)
        {
            contents.ForEach(icon => icon.gameObject.SetActive(false));

            if (data.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");

                goNoData.gameObject.SetActive(true);

                return;
            }

            goNoData.gameObject.SetActive(false);
            // Indices count up from zero, so GetOrCreate either reuses the panel at that index or
            // appends a new one whose index equals the old Count.
            data.ForEachWithIncr((index, offer) =>
            {
                var content = GetOrCreate(index);
                content.gameObject.SetActive(true);

                content.SetView(offer);
            });
        }

        private OfferContent GetOrCreate(int index)
        {
            if (!contents.IsNullOrNotAny() && contents.Count > index)
            {
                var ret = contents.ElementAt(index);

                return ret;
            }

            var content = OfferContent.Create(contentParent);
            contents.Add(content);

            return content;
        }

        public void SetTimer(int second)
        {
            // Shows one second less than the value received while it is positive. For example,
            // 3600 displays as 00:59:59 and 0 stays 00:00:00. TimeSpan.Hours drops whole days, so
            // values of a day or more wrap.
            if (second > 0)
            {
                second--;
            }

            TimeSpan timespan = TimeSpan.FromSeconds(second);

            string text =
                string.Format("{0}:{1}:{2}",
                        timespan.Hours.ToString("D2"),
                        timespan.Minutes.ToString("D2"),
                        timespan.Seconds.ToString("D2"));

            txtReloadTimer.text = text;
        }

        private void OnEnable()
        {
            // A normalized vertical position of 1 scrolls the list to the top whenever the view is
            // enabled.
            scrollview.verticalNormalizedPosition = 1;
        }

        private void OnDestroy()
        {
            contents?.Dispose();
        }
    }
}
