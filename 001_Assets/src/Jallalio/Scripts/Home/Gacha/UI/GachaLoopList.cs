/*
 * Adapts an infinite snapping scroll to gacha presenters. SetData stores the presenters and
 * initializes InfiniteScrollSnap with their count. The scroll calls OnSetupItem for each item,
 * which lets the presenter build its content and records index to RectTransform. OnSnap maps the
 * snapped RectTransform back to its index and publishes it through OnCenter. ScrollAdd and ScollTo
 * snap to a stored RectTransform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.Gacha.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaLoopList : MonoBehaviour, IInfiniteScrollSetup
    {
        private const int MinCreateCount = 5;

        [SerializeField] InfiniteScrollSnap scroll;
        /// <summary>
        /// Null until the first snap; OnCenter filters nulls and ScrollAdd does nothing while it is
        /// null.
        /// </summary>
        readonly ReactiveProperty<int?> centerIndex = new ReactiveProperty<int?>();
        /// <summary>
        /// An entry is overwritten when an index is set up again.
        /// </summary>
        Dictionary<int, RectTransform> indexAndParentDic = new Dictionary<int, RectTransform>();
        GachaPresenterBase[] gachaPresenters;
        UniRx.CompositeDisposable disposables;

        public IObservable<int> OnCenter => centerIndex.Where(v => v.HasValue).Select(v => v.Value);

        public void SetData(GachaPresenterBase[] gachaPresenters)
        {
            disposables.DisposeSafe();
            disposables = new UniRx.CompositeDisposable();

            this.gachaPresenters = gachaPresenters;

            Observable.NextFrame().Subscribe(_ =>
            {
                // Dragging is enabled only with more than one presenter; this is set one frame
                // later.
                scroll.ScrollRect.horizontal = gachaPresenters.Length > 1;
            }).AddTo(disposables);

            var defaultWidth = CanvasManager.Instance.DefaultCanvasUIArea.GetComponent<RectTransform>().rect.width;
            var refCanvasWidth = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>().sizeDelta.x;
            // Content starts at half the UI area width, for example 568 for an area 1136 wide, and
            // the same half width goes to Init.
            var pos = new Vector2(defaultWidth / 2, scroll.ScrollRect.content.anchoredPosition.y);
            scroll.ScrollRect.content.anchoredPosition = pos;

            scroll.Init(this.gachaPresenters.Length, defaultWidth / 2, (int)refCanvasWidth);

            scroll.OnSnap.Subscribe(center =>
            {
                var found = indexAndParentDic.Select(pair => pair)
                                  .FirstOrDefault(pair => pair.Value == center);

                // A snap target not found among the recorded transforms leaves the center
                // unchanged.
                if (found.Value == null)
                {
                    return;
                }

                centerIndex.Value = found.Key;
            }).AddTo(disposables);
        }

        public void OnSetupItem(int itemIndex, GameObject obj)
        {
            gachaPresenters[itemIndex].OnSetup(obj.transform);

            if (indexAndParentDic.ContainsKey(itemIndex))
            {
                indexAndParentDic[itemIndex] = obj.GetComponent<RectTransform>();
            }
            else
            {
                indexAndParentDic.Add(itemIndex, obj.GetComponent<RectTransform>());
            }
        }

        public void OnPostSetupItems()
        {
            scroll.ReserveAutoSnap();
        }

        public void ScrollAdd(int addIndex, bool immediate)
        {
            if (!centerIndex.Value.HasValue)
            {
                return;
            }

            // Wraps one step at either end: with four presenters, 3 + 1 becomes 0 and 0 - 1
            // becomes 3.
            var to = centerIndex.Value.Value + addIndex;
            if (to >= gachaPresenters.Length)
            {
                // 周回
                to = 0;
            }

            if (to < 0)
            {
                to = gachaPresenters.Length - 1;
            }

            if (immediate)
            {
                scroll.SnapToImmediate(indexAndParentDic[to]);
            }
            else
            {
                scroll.SnapTo(indexAndParentDic[to]);
            }
        }

        public void ScollTo(int index, bool immediate)
        {
            // The index is used as given and must be a key in indexAndParentDic.
            if (immediate)
            {
                scroll.SnapToImmediate(indexAndParentDic[index]);
            }
            else
            {
                scroll.SnapTo(indexAndParentDic[index]);
            }
        }

        void OnDestroy()
        {
            // Disposes both the snap subscriptions and the center property, which ends OnCenter
            // for subscribers.
            disposables.DisposeSafe();
            centerIndex.DisposeSafe();
        }
    }
}
