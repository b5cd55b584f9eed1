/*
 * Drives a looping, snapping carousel of story cards over an InfiniteScrollSnap. SetData repeats
 * the data until there are at least eight entries, centres the content on half the canvas width
 * and initialises the scroll. The setup callbacks fill each card from the padded data, then cache
 * the card components and auto-snap. Each snap enlarges and un-greys the centred card, shrinks and
 * greys the rest, records it as CenterItem and publishes it on OnCenter; starting a drag shrinks
 * them all again. The Scroll overloads snap by offset, by sub-quest id or by transform.
 */
using Jallalio.Home.QuestSelect.SubQuest.Model;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class StorySelectLoopList : MonoBehaviour, IInfiniteScrollSetup
    {
        // 多く見せるためにデータの数を増やす用、データ数が少ない場合はこの値を割る
        private const int MinCreateCount = 8;

        [SerializeField] private InfiniteScrollSnap scroll;

        // 渡されたデータ群
        private SubQuestStoryDTO[] dtos;

        /// <summary>
        /// Empty until OnPostSetupItems fills it. Scroll and ResetItemStatus work on this array.
        /// </summary>
        private ReactiveProperty<StorySelectLoopListItem[]> _storyListItems = new ReactiveProperty<StorySelectLoopListItem[]>();

        private Subject<Tuple<SubQuestStoryDTO, Transform>> _onCenter = new Subject<Tuple<SubQuestStoryDTO, Transform>>();

        private CompositeDisposable disposables;


        public IObservable<Unit> OnScrollStart
        {
            get
            {
                return scroll.OnBeginDrag;
            }
        }
        public IReadOnlyReactiveProperty<StorySelectLoopListItem[]> StoryListItems
        {
            get
            {
                return _storyListItems;
            }
        }
        public IObservable<Tuple<SubQuestStoryDTO, Transform>> OnCenter
        {
            get
            {
                return _onCenter;
            }
        }
        /// <summary>
        /// Null until the first snap.
        /// </summary>
        public Tuple<SubQuestStoryDTO, Transform> CenterItem { private set; get; }

        private void Awake()
        {
            _storyListItems.Value = new StorySelectLoopListItem[0];
        }

        public void SetData(SubQuestStoryDTO[] dtos)
        {
            // An empty array leaves the list untouched; without this check the padding loop below
            // would never end.
            if (!dtos.Any())
            {
                return;
            }

            // 見た目の多さのためにリストを水増し
            var list = dtos;
            // Appends whole copies until there are at least eight: 3 entries grow to 6, then 9, so
            // 9 cards. Eight or more entries stay as given.
            while (list.Length < MinCreateCount)
            {
                list = list.Concat(dtos).ToArray();
            }

            this.dtos = list;

            // 中心をスクロールのサイズの半分の場所にする
            var width = CanvasManager.Instance.DefaultCanvasUIArea.GetComponent<RectTransform>().rect.width;
            // Half the default canvas width, used both as the content's starting x and as the
            // scroll's centre offset.
            var offset = width / 2;
            var anchoredPos = new Vector2(offset, scroll.ScrollRect.content.anchoredPosition.y);
            scroll.ScrollRect.content.anchoredPosition = anchoredPos;

            scroll.Init(this.dtos.Length, offset);

            // Ends the subscriptions of an earlier SetData so handlers do not stack on repeat
            // calls.
            if (disposables != null)
            {
                disposables.Dispose();
            }

            disposables = new CompositeDisposable();
            // ドラッグ開始時に中心の大きさを変更を初期化
            scroll.OnBeginDrag
                .Subscribe(_ => {
                    ResetItemStatus();
                })
                .AddTo(disposables);

            scroll.OnSnap
                .Subscribe(center =>
                {
                    // Moves the centred card last among its siblings so it draws above its
                    // neighbours.
                    center.SetSiblingIndex(int.MaxValue);
                    // Resets every card first, then restores only the centred one to full size,
                    // full colour and no tape.
                    ResetItemStatus();
                    var item = center.GetComponent<StorySelectLoopListItem>();
                    item.SetScale(1);
                    item.SetGrayout(false);
                    item.SetActiveTape(false);
                    CenterItem = new Tuple<SubQuestStoryDTO, Transform>(item.DTO, center);
                    _onCenter.OnNext(CenterItem);
                })
                .AddTo(disposables);
        }

        public void Scroll(int addIndex, bool immediate)
        {
            // If the centred object is not in StoryListItems, IndexOf gives -1 and the step is
            // taken from there.
            var currentCenter = scroll.CenterItem.GetComponent<StorySelectLoopListItem>();

            // 現在の配列上の位置を取得
            var currentIndex = Array.IndexOf(StoryListItems.Value, currentCenter);

            // 現在の配列上の位置から引数で渡されたインデックス分移動した物　
            var newIndex = currentIndex + addIndex;

            // ループ処理
            if (newIndex >= StoryListItems.Value.Length) {
                // Wraps at the ends rather than by modulo. With 9 cards, 8 + 1 gives 0 and 0 - 1
                // gives 8, but 7 + 3 also gives 0.
                newIndex = 0;
            }
            if (newIndex < 0) {
                newIndex = StoryListItems.Value.Length - 1;
            }

            var center = StoryListItems.Value[newIndex].transform;
            if (immediate)
            {
                scroll.SnapToImmediate(center.GetComponent<RectTransform>());
            } else
            {
                scroll.SnapTo(center.GetComponent<RectTransform>());
            }
        }

        public void Scroll(SubQuestStoryDTO dto, bool immediate)
        {
            // Takes the first card with a matching sub-quest id, so with padded copies it picks
            // the earliest copy in the array. No match does nothing.
            var target = StoryListItems.Value.FirstOrDefault(item => item.DTO.SubQuestId == dto.SubQuestId);
            if (target == null) {
                return;
            }
            if (immediate) {
                scroll.SnapToImmediate(target.GetComponent<RectTransform>());
            }
            else {
                scroll.SnapTo(target.GetComponent<RectTransform>());
            }
        }

        public void Scroll(Transform target, bool immediate)
        {
            if (immediate) {
                scroll.SnapToImmediate(target.GetComponent<RectTransform>());
            }
            else {
                scroll.SnapTo(target.GetComponent<RectTransform>());
            }
        }

        // 中心以外の物の大きさと色を元に戻す
        private void ResetItemStatus()
        {
            // Includes the centre card; the snap handler restores it afterwards.
            _storyListItems.Value.ForEach(item => {
                item.SetScale(0.7f);
                item.SetGrayout(true);
                item.SetActiveTape(true);
            });
        }

        public void OnSetupItem(int itemIndex, GameObject obj)
        {
            var item = obj.GetComponent<StorySelectLoopListItem>();
            // itemIndex indexes the padded array, so it must be below that array's length.
            item.SetData(dtos[itemIndex]);
        }

        public void OnPostSetupItems()
        {
            _storyListItems.Value = scroll.itemList.Select(item => item.GetComponent<StorySelectLoopListItem>()).ToArray();
            // Runs after the card array is replaced, so the snap handler and Scroll see the new
            // cards.
            scroll.AutoSnap();
        }

        /// <summary>
        /// Releases the card property, the centre subject and the scroll subscriptions when the
        /// object is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            if (_storyListItems!=null) {
                _storyListItems.Dispose();
            }
            if (_onCenter != null) {
                _onCenter.Dispose();
            }
            if (disposables != null) {
                disposables.Dispose();
            }
        }
    }
}
