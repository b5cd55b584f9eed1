/*
 * Renders the present box screen: two tabs for unreceived and received presents, a receive-all
 * button, and a scrolling list of PresentBoxContent rows that are pooled and reused between
 * redraws. Button clicks and row receive taps are exposed as observables for the page to subscribe
 * to. The unreceived list is filled by a coroutine a few rows per frame, while the received list
 * is filled at once; both show at most 100 presents.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;
using UniRx;
using Jallalio.UI;
using Jallalio.Home.PresentBox.UI;

namespace Jallalio.Home.PresentBox
{
    public class PresentBoxView : ViewBase
    {
        #region SerializeFields

        [SerializeField]
        private Text txtDescription;

        [SerializeField]
        private ButtonEx btnList, btnReceivedList;

        [SerializeField]
        private SwitchComponent switchList, switchReceivedList;

        [SerializeField]
        private ButtonEx btnReceiveAll;

        [SerializeField]
        private Text txtBtnList, txtBtnReceiveAll, txtBtnReceivedList;

        [SerializeField]
        private ScrollRect scrollview;

        [SerializeField]
        private ContentSizeFitter fitter;

        [SerializeField]
        private Transform contentParent;

        [SerializeField]
        private Text txtNoData;

        #endregion

        #region public
        public static PresentBoxView Create()
        {
            var path = $"Prefabs/UI/PresentBox/PresentBoxView";
            return UICreator.CreatePage<PresentBoxView>(path);
        }

        /// <summary>
        /// Each tab button's clicks are tagged with that tab's state and merged into one stream.
        /// </summary>
        public IObservable<PresentBoxState> OnChangeState => Observable.Merge(
            btnList.OnClickAsObservable(PresentBoxState.List),
            btnReceivedList.OnClickAsObservable(PresentBoxState.ReceivedList));

        /// <summary>
        /// The Subject is only a placeholder that nothing here feeds; Awake replaces it, so
        /// subscriptions must be taken after Awake to receive row taps.
        /// </summary>
        public IObservable<int> OnReceive { get; private set; } = new Subject<int>();
        public IObservable<Unit> OnReceiveAll => btnReceiveAll.OnClickAsObservable();

        #endregion

        #region UnityMethods

        private void Awake()
        {
            // Whenever the row pool changes size, and once at subscription, the rows' OnReceive
            // streams are merged anew and Switch drops the previous merge, so rows added by
            // GetOrCreate are picked up without duplicate events; Publish and RefCount share one
            // upstream among all subscribers.
            OnReceive = contents.ObserveCountChanged(true)
                                .Select(_ => Observable.Merge(contents.Select(content => content.OnReceive)))
                                .Switch()
                                .Publish()
                                .RefCount();
        }

        private void Start()
        {
            txtBtnList.text = WordManager.GetWord("present_box_btn_list");
            txtBtnReceiveAll.text = WordManager.GetWord("present_box_btn_receive_all");
            txtBtnReceivedList.text = WordManager.GetWord("present_box_btn_received_list");
        }

        #endregion

        #region SetView

        public void SetNotReceiveView(PresentBoxListDTO dto)
        {
            ClearView();

            // With no presents, receive-all is disabled and the empty message is shown; ClearView
            // above has already re-enabled it for the non-empty case.
            var noData = dto.list.IsNullOrNotAny();
            txtNoData.gameObject.SetActive(noData);
            if (noData)
            {
                txtNoData.text = WordManager.GetWord("present_box_list_no_data");
                btnReceiveAll.interactable = false;
                return;
            }

            StartCoroutine(SetContents(dto));
        }
        IEnumerator SetContents(PresentBoxListDTO dto)
        {
            var index = 0;
            // Caps the display at 100 presents, the same limit ClearView writes into the
            // description.
            var count = Mathf.Min(dto.list.Count(), 100);
            foreach (var box in dto.list.GetRange(0, count))
            {
                var content = GetOrCreate(index);
                content.SetView(box);
                content.gameObject.SetActive(true);

                // The check uses index before it is incremented, so a frame is yielded after rows
                // 1, 11, 21 and so on, spreading row setup over frames.
                if (index++ % 10 == 0)
                {
                    yield return null;
                }
            }

            // A value of 1 scrolls the ScrollRect to its top.
            scrollview.verticalNormalizedPosition = 1;
            yield return null;
        }

        public void SetReceivedView(PresentBoxListDTO dto)
        {
            SetActiveReceivedList();

            btnReceiveAll.gameObject.SetActive(false);

            txtDescription.text = string.Format(WordManager.GetWord("present_box_msg_2"), 7);

            // Rows are hidden rather than destroyed so that GetOrCreate can reuse them.
            contents.ForEach(content => content.gameObject.SetActive(false));

            var noData = dto.list.IsNullOrNotAny();
            txtNoData.gameObject.SetActive(noData);
            if (noData)
            {
                txtNoData.text = WordManager.GetWord("present_box_list_no_data");
                return;
            }

            // index counts rows, not presents: a replaced present takes one row per replaced
            // resource, so two presents where the first has three replacements fill rows 0 to 3,
            // and the row count can exceed 100.
            var index = 0;
            var count = Mathf.Min(dto.list.Count(), 100);
            dto.list.GetRange(0, count).ForEach(box =>
            {
                if (box.isResourceReplace)
                {
                    box.ReplacedResourceList.ForEachWithIncr((i, rr) =>
                    {
                        var content = GetOrCreate(index++);
                        content.SetViewReceived(box, i);
                        content.gameObject.SetActive(true);
                    });
                }
                else
                {
                    var content = GetOrCreate(index++);
                    content.SetViewReceived(box, 0);
                    content.gameObject.SetActive(true);
                }
            });

            scrollview.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Resets the view to the unreceived tab; used by SetNotReceiveView and by the page before
        /// first display.
        /// </summary>
        public void ClearView()
        {
            SetActiveList();
            btnReceiveAll.gameObject.SetActive(true);
            btnReceiveAll.interactable = true;

            var limit = 100;
            txtDescription.text = string.Format(WordManager.GetWord("present_box_msg_1"), limit);

            contents.ForEach(content => content.gameObject.SetActive(false));
        }

        void SetActiveList()
        {
            switchList.Switch(true);
            switchReceivedList.Switch(false);
        }

        void SetActiveReceivedList()
        {
            switchList.Switch(false);
            switchReceivedList.Switch(true);
        }

        /// <summary>
        /// Returns the pooled row at index or appends a new one; callers pass consecutive indexes
        /// from 0, so a new row lands exactly at index, and adding it triggers the OnReceive
        /// rebuild set up in Awake.
        /// </summary>
        PresentBoxContent GetOrCreate(int index)
        {
            if (contents.IsNullOrNotAny() == false && contents.Count > index)
            {
                return contents.ElementAt(index);
            }

            var content = PresentBoxContent.Create(contentParent);
            contents.Add(content);
            return content;
        }

        #endregion

        #region Field
        ReactiveCollection<PresentBoxContent> contents = new ReactiveCollection<PresentBoxContent>();
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposing the collection releases the count-change stream that OnReceive is built on.
        /// </summary>
        private void OnDestroy()
        {
            if (contents == null) return;
            contents.Dispose();
        }

        #endregion


    }
}
