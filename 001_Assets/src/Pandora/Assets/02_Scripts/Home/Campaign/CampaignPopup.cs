/*
 * Lazily created popup that lists in-period campaigns as pooled rows and turns a row tap into a
 * page change. Create loads the prefab, and Init wires OnTransition over the rows the collection
 * holds, along with closing on the button or the close event. SetView reuses rows by index, hides
 * the surplus rows, resubscribes to taps and scrolls to the top.
 */
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Campaign
{
    public class CampaignPopup : PopupBase
    {
        public IObservable<TransitionType> OnTransition;
        [SerializeField]
        private ScrollRect scrollview;
        [SerializeField]
        private Transform contentParent;
        [SerializeField]
        private ButtonEx btn;

        private IDisposable disposable;
        private ReactiveCollection<CampaignPopupContent> contents = new ReactiveCollection<CampaignPopupContent>();

        public static CampaignPopup Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Create();
                }
                return instance;
            }
        }
        private static CampaignPopup instance;

        public static CampaignPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/CampaignPopup";
            var popup = UICreator.CreatePopup<CampaignPopup>(path);
            popup.Init();
            return popup;
        }

        private void Init()
        {
            // ObserveCountChanged(true) fires at once and again on each add. Each time, the taps
            // of all rows are re-merged, Switch drops the previous merge, and Publish.RefCount
            // shares one upstream among subscribers.
            OnTransition = contents
                .ObserveCountChanged(true)
                .Select(_ => contents.Select(content =>
                        content.OnTransition
                        ).Merge()
                    ).Switch().Publish().RefCount();

            // Either the close button or the close event closes the topmost popup; AddTo(this)
            // ends the subscription when the popup is destroyed.
            Observable.Merge(
                btn.OnClickAsObservable(),
                OnRaiseCloseEvent
                )
                .Subscribe(_ =>
                {
                    PopupManager.CloseLatest();
                })
                .AddTo(this);
        }

        public void SetView(IEnumerable<CampaignModel> models)
        {
            //CampaignModelからコンポーネント生成
            var usedCount = 0;
            // usedCount ends as the last index plus one. For example, 3 models with 5 pooled rows
            // hide rows 3 and 4, and no models hides every row.
            models.ForEachWithIncr((i, model) =>
            {
                var content = GetOrCreate(i);
                content.gameObject.SetActive(true);
                content.SetView(model);
                usedCount = i + 1;
            });
            for (var j = usedCount; j < contents.Count; j++)
            {
                contents[j].gameObject.SetActive(false);
            }

            //タップイベントの購読
            if (disposable != null) disposable.Dispose();
            // Disposing the old subscription first keeps repeated SetView calls from stacking tap
            // handlers.
            disposable = this.OnTransition
                .Subscribe(transitionType =>
                {
                    var transition = TransitionManager.CampaignTransition(transitionType);
                    // A null transition leaves the popup open and does nothing.
                    if (transition != null)
                    {
                        //キャンペーン画面を閉じる
                        PopupManager.CloseLatest();

                        //ホームコントローラーに遷移要求を投げる
                        HomePresenter.Instance.ChangePage(transition);
                    }
                });

            // 1 is the top of the vertical scroll range.
            scrollview.verticalNormalizedPosition = 1;
        }

        private CampaignPopupContent GetOrCreate(int index)
        {
            // Indices arrive in ascending order from 0, so when index equals Count a new row is
            // appended.
            if (contents.Count > index) return contents.ElementAt(index);

            var content = CampaignPopupContent.Create(contentParent);
            contents.Add(content);

            return content;
        }

        protected override void OnDestroy()
        {
            // The Init subscription ends through AddTo(this), while the SetView one is disposed
            // here.
            if (disposable != null) disposable.Dispose();
            base.OnDestroy();
        }
    }
}
