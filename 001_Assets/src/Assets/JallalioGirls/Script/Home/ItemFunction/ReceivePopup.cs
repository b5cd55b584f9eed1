/*
 * Shows the list of received resources, either one row per resource or, in replace mode, one row
 * per replacement entry of each resource. Row objects are pooled in contents and reused by
 * position, so repeated calls to SetView only create rows when the list grows. The OK button and
 * the base close event are merged into a single OnClick stream.
 */
using Jallalio.Home.PresentBox;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ReceivePopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage1;
        [SerializeField]
        private Text txtBtn;
        [SerializeField]
        private Button btn;
        [SerializeField]
        private ScrollRect scrollview;
        [SerializeField]
        private ContentSizeFitter fitter;
        [SerializeField]
        private Transform parent;

        private CompositeDisposable disposable;

        /// <summary>
        /// Pool of rows in display order; rows beyond the current data stay hidden rather than
        /// destroyed.
        /// </summary>
        private List<ReceivePopupContent> contents = new List<ReceivePopupContent>();

        public static ReceivePopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ReceivePopup";
            return UICreator.CreatePopup<ReceivePopup>(path);
        }

        public IObservable<Unit> OnClick
        {
            get
            {
                return Observable.Merge(this.btn.OnClickAsObservable(), OnRaiseCloseEvent);
            }
        }

        /// <summary>
        /// Sets the fixed title and button label once, when Unity starts the component.
        /// </summary>
        void Start()
        {
            txtTitle.text = WordManager.GetWord("title_confirm_receive");
            txtBtn.text = Constants.BUTTON_OK;
        }

        /// <summary>
        /// Hides all pooled rows, then enables one per entry using a shared running index; the
        /// ContentSizeFitter is switched off during the rebuild and switched back on one frame
        /// later so layout is computed once after all rows are set, and the scroll view is reset to
        /// the top.
        /// </summary>
        public void SetView(IEnumerable<ReceiveResource> resources, bool isReplace)
        {
            // テキスト設定
            var txtMessage1String = isReplace ? WordManager.GetWord("present_box_replace") : WordManager.GetWord("msg_confirm_receive_popup_1");
            txtMessage1.text = txtMessage1String;

            // 表示を切る
            fitter.enabled = false;

            // 初期化
            contents.ForEach(content => content.gameObject.SetActive(false));

            // IndexGetter
            int index = 0;

            // 表示設定
            if (isReplace)
            {
                resources.ForEach(resource =>
                {
                    // Counted once so each row can tell whether it is the last replacement of this
                    // resource.
                    var max = resource.repladedResourceList.Count();
                    resource.repladedResourceList.ForEachWithIncr((i, rr) =>
                    {
                        var content = GetOrCreate(index++, isReplace);
                        // Example: a resource with three replacement entries takes three rows,
                        // flagged first and not last, neither, then last and not first.
                        content.SetViewReplace((ResourceType)resource.resource_type, resource.resource_id, resource.amount, resource.repladedResourceList.ElementAt(i), i == 0, (i + 1) == max);
                        content.gameObject.SetActive(true);
                    });
                });
            }
            else
            {
                resources.ForEach(resource =>
                {
                    // The running index keeps advancing across resources, so rows are filled in
                    // order without gaps.
                    var content = GetOrCreate(index++, isReplace);
                    content.SetView((ResourceType)resource.resource_type, resource.resource_id, resource.amount);
                    content.gameObject.SetActive(true);
                });
            }


            // 表示調整完了のためサイズフィッター機能を再開
            Observable.TimerFrame(1, FrameCountType.Update).Take(1).Subscribe(_ => fitter.enabled = true).AddTo(gameObject);

            // スクロールviewを最上部へ移動させる
            scrollview.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Returns the pooled row at index if one exists, otherwise creates a row of the variant
        /// for the current mode and appends it, which keeps pool positions equal to display
        /// positions.
        /// </summary>
        private ReceivePopupContent GetOrCreate(int index, bool isReplace)
        {
            if (!contents.IsNullOrNotAny() && contents.Count() > index)
            {
                return contents.ElementAt(index);
            }
            // The variant is chosen only when a row is created; a reused row keeps the variant it
            // was created with.
            var content = isReplace ? ReceivePopupContent.CreateReplaceVer(parent) : ReceivePopupContent.Create(parent);
            contents.Add(content);
            return content;
        }

        /// <summary>
        /// Releases the composite disposable when one is set; a null field is skipped.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Runs the base cleanup first, then this popup's own disposal.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }
    }
}
