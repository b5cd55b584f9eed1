/*
 * Scrollable event map of places and connectors built on MapBase, which supplies Squares,
 * Connectors and GetSquare. FocusCore turns a place's anchored position into a clamped normalized
 * scroll position. It either jumps there or tweens there, and it keeps a single tweener that is
 * killed before a new focus starts and when the object is destroyed. SetUnit clears the unit from
 * every square, then places one unit facing the next place. SetConnector locks every connector,
 * then follows the chain from the latest open place, unlocking each link until no connector starts
 * at the current id.
 */
using System;
using DG.Tweening;
using Jallalio.UI;
using UnityEngine;
using UniRx;
using System.Linq;
using Jallalio.Home.QuestSelect.EventQuest.Model;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
	public class EventQuestMap : MapBase<EventQuestMapPlace,EventQuestMapConnector,EventQuestMapPlaceDTO>
	{
        /// <summary>
        /// スクロールエリアにおける各地点の親
        /// </summary>
        [SerializeField]
        private Transform parent;
        /// <summary>
        /// 地点を並べるスクロールビュー
        /// </summary>
        [SerializeField]
        private ObservableScrollRect scroll;
        // フォーカスするまでの経過時間
        [SerializeField]
        public float focusTimeSec = 0.2f;
        // フォーカスする際のイージング(アニメーション効果)
        [SerializeField]
        private Ease focusEase = Ease.InOutFlash;
        // フォーカスアニメーションの保持中のアニメーション
	    private Tweener tweener;

        /// <summary>
        /// スクロールエリアにおける各地点の親
        /// </summary>
        protected override Transform Parent { get { return parent; } }
        #region ScrollViewへの処理登録

        /// <summary>
        /// ScrollViewのスクロール位置を取得
        /// </summary>
        public Vector2 GetCurrentScrollPosition
        {
            get
            {
                return scroll.normalizedPosition;
            }
        }
       
        public IObservable<Unit> OnBeginDrag { get { return scroll.OnBeginDragAsObservable; } }

        #endregion

        #region 指定した地点をフォーカス
        
        /// <summary>
        /// 指定した地点を画面の中央にしたいとき
        /// </summary>
        public void FocusCenter(int placeId,bool immediate)
        {
            // Adds 0.1 of the scroll range vertically and nothing horizontally before clamping.
            FocusCore(placeId,immediate,new Vector2(0,0.1f)); 
        }

        
        /// <summary>
        /// 指定した地点を画面の左中心にしたいとき
        /// </summary>
        /// <param name="placeId"></param>
        public void FocusCenterLeft(int placeId,bool immediate)
        {
            // Adds 0.1 of the scroll range on both axes before clamping.
            FocusCore(placeId,immediate,new Vector2(0.1f,0.1f)); 
        }


        /// <summary>
        /// 指定した地点の座標をnormalizedなスクロール位置に変換し、
        /// normalizedされたdiffを足した位置へスクロールする
        /// </summary>
        /// <param name="normalizedDiffFromCenter"></param>
        private void FocusCore(int placeId,bool immediate,Vector2 normalizedDiffFromCenter)
        {
            //実行中のポジション制御アニメーションをキル
            if (tweener != null)
            {
                // Without this kill, an older tween would keep writing normalizedPosition and
                // fight the new focus.
                tweener.Kill();
                tweener = null;
            }

            var square = GetSquare(placeId);
            // An unknown place id only stops any running tween.
            if (square == null) return;

            // The default canvas size plus the UI area size is used as the visible span that the
            // content scrolls past.
            var shieldoutarea = ((RectTransform) CanvasManager.Instance.DefaultCanvas.transform).sizeDelta +
                                CanvasManager.Instance.DefaultCanvasUIArea.sizeDelta;
            var scrollContentSize = scroll.content.sizeDelta;
            var squareAxisAnchor = square.Rect.anchoredPosition;
            // Subtracts half the view and divides by the scrollable range. For example, content
            // 3000 wide, view 1000 and square x 1500 give (1500-500)/(3000-1000) = 0.5.
            var x = (squareAxisAnchor.x - (shieldoutarea.x / 2)) / (scrollContentSize.x - shieldoutarea.x);
            // Anchored y grows negative downward, so it is negated. The result is flipped because
            // a normalized y of 1 is the top. Content 2000, view 1000 and square y -500 give
            // 1-(500-500)/1000 = 1.
            var y = 1f - ((-squareAxisAnchor.y - (shieldoutarea.y / 2)) / (scrollContentSize.y - shieldoutarea.y));
            // The offset is added and then clamped to 0..1, so 0.95+0.1 becomes 1.
            var diffPositionFromScreenCenter = new Vector2(Mathf.Max(0.0f, Mathf.Min(1.0f, x + normalizedDiffFromCenter.x)),
                Mathf.Max(0.0f, Mathf.Min(1.0f, y + normalizedDiffFromCenter.y)));
           

            if (immediate)
            {
                scroll.normalizedPosition = diffPositionFromScreenCenter;
            }
            else
            {
                // The tween starts from the current position, and its handle is kept so the next
                // focus or OnDestroy can kill it.
                tweener = DOTween.To(() => scroll.normalizedPosition, n => scroll.normalizedPosition = n, diffPositionFromScreenCenter, focusTimeSec)
                    .SetEase(focusEase);
            }
        }

        #endregion
        
        #region ユニット生成して配置

        public void SetUnit(int placeId, int nextPlaceId, int unitId)
        {
            // Passing null removes any unit, so at most one square shows a unit afterwards.
            foreach (var square in Squares)
            {
                square.SetUnit(null, true);
            }

            var unitRootSquare = GetSquare(placeId);
            if (unitRootSquare == null)
            {
                // For an unknown place, every unit is already cleared and none is placed.
                return;
            }

            // The unit faces right unless the next place lies to the left. For example, current x
            // 200 and next x 100 give false. A missing next place keeps it facing right.
            var isRight = true;
            var nextUnitRootSquare = GetSquare(nextPlaceId);
            if (nextUnitRootSquare != null)
            {
                isRight = unitRootSquare.DTO.Position.x <= nextUnitRootSquare.DTO.Position.x;
            }

            unitRootSquare.SetUnit(unitId, isRight);
        }

        #endregion

        #region コネクター設定

        public void SetConnector(int latestOpenPlaceId)
        {
            // 全Connector無効化
            foreach (var connector in Connectors)
            {
                // Everything is locked first, so only the chain walked below ends up unlocked.
                connector.SetUnlock(false);
            }

            // Starting from 3 with connectors 3→4 and 4→5, both are unlocked and the walk stops
            // because no connector starts at 5. Only the first match is taken at each step.
            var unlockConnectorFromId = latestOpenPlaceId;
            var safetyCounter = 0;
            while (true)
            {
                var unlockConnector = Connectors
                    .FirstOrDefault(c => c.ConnectFromUniqueId == unlockConnectorFromId);
                if (unlockConnector == null)
                {
                    break;
                }

                unlockConnector.SetUnlock(true);
                unlockConnectorFromId = unlockConnector.ConnectToUniqueId;
                safetyCounter++;
                // A chain that leads back to an earlier place would never end, so the walk throws
                // after 1000 steps.
                if (safetyCounter > 1000)
                {
                    throw new System.Exception("無限ループ発生してる");
                }
            }
        }

        #endregion

        public override EventQuestMapPlace CreateSquare(Transform parent)
        {
            return EventQuestMapPlace.Create(parent);
        }

        public override EventQuestMapConnector CreateConnector(Transform parent)
        {
            return EventQuestMapConnector.Create(parent);
        }

        #region Unity Lifecycle

        /// <summary>
        /// Kills the focus tween so it stops writing to the scroll view once this map is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // 実行中のポジション制御アニメーションをキル
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
        }

        #endregion
    }
}
