/*
 * Drives a looping, snapping character carousel built on InfiniteScrollSnap. SetData pads the list
 * to a minimum length, centres the content, initialises the scroll and subscribes to its drag and
 * snap events. The scroll then calls OnSetupItem for each item and OnPostSetupItems when done,
 * which publishes the item components and snaps. On each snap every item is shrunk and greyed, the
 * centre one is restored, and it is published through CenterItem and OnCenter.
 */
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.UI;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    
    /// <summary>
    /// キャラクター選択用ループスクロール レイアウト
    /// </summary>
    public class CharacterSelectLoopList : MonoBehaviour, IInfiniteScrollSetup {
        
        // 最低これだけはリストに作る
        private const int MinCreateCount = 8;
        
        [SerializeField]
        private InfiniteScrollSnap scroll;
        
        private CharacterQuestGroupDTO[] dtos;

        private ReactiveProperty<CharacterSelectLoopListItem[]> _characterListItems = new ReactiveProperty<CharacterSelectLoopListItem[]>();
        
        /// <summary>
        /// True between a drag's begin and end events.
        /// </summary>
        public bool Dragging { private set; get; }

        public IObservable<Unit> OnScrollStart => this.scroll.OnBeginDrag;

        public IReadOnlyReactiveProperty<CharacterSelectLoopListItem[]> CharacterListItems => _characterListItems;

        private CompositeDisposable disposables;
        
        private Subject<Tuple<CharacterQuestGroupDTO, Transform>> _onCenter = new Subject<Tuple<CharacterQuestGroupDTO, Transform>>();
        
        public IObservable<Tuple<CharacterQuestGroupDTO, Transform>> OnCenter => _onCenter;
        
        public Tuple<CharacterQuestGroupDTO, Transform> CenterItem { get; private set; }

        void Awake() {
            this._characterListItems.Value = Array.Empty<CharacterSelectLoopListItem>();
        }

        public void SetData(CharacterQuestGroupDTO[] dtos) {
            // Returns early on an empty array, because the padding loop below could never grow an
            // empty list.
            if (!dtos.Any()) {
                return;
            }
            
            var list = dtos;
            // Example: 3 characters give 3, 6, then 9 entries, so each character appears three
            // times; 5 characters give 10.
            while (list.Length < MinCreateCount) {
                list = list.Concat(dtos).ToArray();
            }
            this.dtos = list;
            
            // Half the default canvas width is used both as the content's x position and as the
            // centre passed to Init.
            var canvasCenterX = CanvasManager.Instance.DefaultCanvasUIArea.GetComponent<RectTransform>().rect.width / 2f;
            var currentPos = new Vector2(canvasCenterX, this.scroll.ScrollRect.content.anchoredPosition.y);
            this.scroll.ScrollRect.content.anchoredPosition = currentPos;
            
            this.scroll.Init(this.dtos.Length, canvasCenterX);
            
            // Disposes the subscriptions from an earlier SetData, so each drag or snap is handled
            // only once.
            disposables?.Dispose();
            disposables = new CompositeDisposable();
            
            scroll.OnBeginDrag.Subscribe(_ => {
                this.ResetItemStatus();
                this.Dragging = true;
            }).AddTo(disposables);
            scroll.OnEndDrag.Subscribe(_ => {
                this.Dragging = false;
            }).AddTo(disposables);
            scroll.OnSnap.Subscribe(center => {
                // Moves the snapped item to the last sibling so it draws above its neighbours.
                center.SetSiblingIndex(int.MaxValue);
                // センターに来ていないアイテムのデザイン調整
                this.ResetItemStatus();
                
                var item = center.GetComponent<CharacterSelectLoopListItem>();
                item.SetScale(1f);
                item.SetGrayout(false);
                this.CenterItem = new Tuple<CharacterQuestGroupDTO, Transform>(item.DTO, center);
                this._onCenter.OnNext(this.CenterItem);
            }).AddTo(disposables);
        }

        /// <summary>
        /// Example: with 9 items and the centre at index 8, addIndex 1 gives 9, which wraps to 0.
        /// At index 0, addIndex -1 wraps to 8. Out-of-range results are replaced by 0 or by the
        /// last index.
        /// </summary>
        public void Scroll(int addIndex, bool immediate) {
            var centerItem = this.scroll.CenterItem.GetComponent<CharacterSelectLoopListItem>();
            var currentSiblingIndex = Array.IndexOf(this.CharacterListItems.Value, centerItem);
            var targetIndex = currentSiblingIndex + addIndex;
            if (targetIndex >= this.CharacterListItems.Value.Length) {
                targetIndex = 0;
            }
            if (targetIndex < 0) {
                targetIndex = this.CharacterListItems.Value.Length - 1;
            }
            var target = this.CharacterListItems.Value[targetIndex].transform;
            if (immediate) {
                this.scroll.SnapToImmediate(target.GetComponent<RectTransform>());
            } else {
                this.scroll.SnapTo(target.GetComponent<RectTransform>());
            }
        }

        public void Scroll(CharacterQuestGroupDTO dto, bool immediate) {
            // Because SetData repeats characters, several items can match; the first in item order
            // is chosen, and nothing happens if none matches.
            var item = this.CharacterListItems.Value.FirstOrDefault(v => v.DTO.CharacterId == dto.CharacterId);
            if (item == null) {
                return;
            }
            if (immediate) {
                this.scroll.SnapToImmediate(item.GetComponent<RectTransform>());
            } else {
                this.scroll.SnapTo(item.GetComponent<RectTransform>());
            }
        }

        public void Scroll(Transform target, bool immediate) {
            if (immediate) {
                this.scroll.SnapToImmediate(target.GetComponent<RectTransform>());
            } else {
                this.scroll.SnapTo(target.GetComponent<RectTransform>());
            }
        }
        
        /// <summary>
        /// Gives every item the off-centre look of 90% scale and a grey tint; the snap handler then
        /// restores the centre item to full scale and white.
        /// </summary>
        private void ResetItemStatus() {
            this._characterListItems.Value.ForEach(item => {
                item.SetScale(0.9f);
                item.SetGrayout(true);
            });
        }

        /// <summary>
        /// セットアップ時のコールバック
        /// </summary>
        public void OnSetupItem(int itemIndex, GameObject obj) {
            var item = obj.GetComponent<CharacterSelectLoopListItem>();
            // itemIndex indexes the padded array, so the same character can fill several items.
            item.SetCharacter(this.dtos[itemIndex]);
        }
        
        /// <summary>
        /// セットアップ終了時のコールバック
        /// </summary>
        public void OnPostSetupItems() {
            // Collects the item components in scroll.itemList order; Scroll(int, bool) relies on
            // this order for its index arithmetic.
            this._characterListItems.Value = this.scroll.itemList.Select(item => item.GetComponent<CharacterSelectLoopListItem>()).ToArray();
            
            this.scroll.AutoSnap();
        }

        public void OnDestroy() {
            this._characterListItems?.Dispose();
            this._onCenter?.Dispose();
            disposables?.Dispose();
        }
    }
}
