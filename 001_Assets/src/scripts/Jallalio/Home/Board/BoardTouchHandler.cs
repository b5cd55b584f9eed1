/*
 * Lets the player pan and zoom a board RectTransform by touch: one-finger drags become swipes that
 * move the view, two-finger drags become pinches that change the scale rate, and a press followed
 * by a release becomes a tap. SetInit must run before any drag, since InitView creates the swipe,
 * pinch, scale and move helpers that the drag handlers call directly. The FloatReactiveProperty
 * rate is handed to both the scale and move helpers, and an optional Slider is kept in step with
 * the scale in both directions. dragCount counts active drags and decides whether input goes to
 * the swipe or the pinch.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using Jallalio.UI.Touch;

namespace Jallalio.Home.Board
{
    /// <summary>
    /// タッチした時に反応させるアレ
    /// </summary>
    public class BoardTouchHandler : TouchHandlerBase
    {
        /// <summary>RectTransform</summary>
        private RectTransform rectTransform
        {
            get;
            set;
        }

        /// <summary>
        /// 最大値
        /// </summary>
        private const float maxRate = 1.0f;

        /// <summary>
        /// 最小値
        /// </summary>
        private const float minRate = 0.5f;

        /// <summary>
        /// 画面タッチ時のローカル座標差分を何分割にするか
        /// </summary>
        private const float coefficient = 250.0f;

        /// <summary>
        /// ローカル座標移動クラス
        /// </summary>
        private ViewMovePosition viewMovePosition;

        /// <summary>
        /// 拡縮クラス
        /// </summary>
        private ViewScaleResize viewScaleResize;

        /// <summary>
        /// Starts at 1.0, the same as maxRate, and is shared by ViewScaleResize and
        /// ViewMovePosition so both see the same zoom level.
        /// </summary>
        private FloatReactiveProperty rate = new FloatReactiveProperty(1.0f);

        /// <summary>
        /// Every use of slider checks for null, so the handler works without one.
        /// </summary>
        [SerializeField]
        [Header("Noneでも動作します")]
        private Slider slider;

        /// <summary>
        /// 平均値(rate)
        /// </summary>
        /// <value>The average.</value>
        public float Average
        {
            get
            {
                // Midpoint of the rate range: (1.0 − 0.5) / 2 + 0.5 = 0.75.
                return (maxRate - minRate) / 2 + minRate;
            }
        }

        /// <summary>
        /// 一本指タッチで反応する(Swip)
        /// </summary>
        private OperateSwipe swipe;

        /// <summary>
        /// 二本指ピンチで反応(Pinch)
        /// </summary>
        private OperatePinch pinch;

        private OperateTap tap;

        /// <summary>
        /// 0 means no drag, 1 means a one-finger swipe, 2 means a two-finger pinch.
        /// </summary>
        private int dragCount = 0;

        /// <summary>
        /// キャンセルが発生した時に動く処理
        /// </summary>
        /// <value>The on pointer down action.</value>
        public Action OnPointerDownAction
        {
            // Invoked at the start of every drag in OnBeginDrag, not on pointer down.
            get;
            set;
        }

        /// <summary>
        /// ViewScaleResize, ViewMovePositionを初期化する
        /// </summary>
        private void InitView(Vector2 displaySize, Vector2 maxPosition, Vector2 focusPosition)
        {
            // 初期化さえ済んでいれば、何もしない
            if (viewScaleResize != null &&
                viewMovePosition != null)
            {
                // Once both helpers exist, later calls return here, so the first displaySize,
                // maxPosition and focusPosition stay in force; SetInit still resets rate and
                // position afterwards.
                return;
            }
            // 可視エリア
            // 基本は、タブレットの画面にあわせておきたい
            Vector2 possibleSize = ViewMovePosition.PossibleSize(displaySize, maxPosition, focusPosition, minRate);
            // The touch area is sized for the smallest rate, minRate, so the board can still be
            // covered at full zoom-out.
            rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = possibleSize;

            // 拡縮クラスを初期化
            viewScaleResize = new ViewScaleResize(rectTransform,
                                                  rate,
                                                  maxRate,
                                                  minRate,
                                                  coefficient);

            viewMovePosition = new ViewMovePosition(rectTransform,
                                                    rate,
                                                    displaySize,
                                                    maxPosition,
                                                    focusPosition);

            Action<Vector3> onPositionChange = (diff) =>
            {
                viewMovePosition.SetPosition(diff);
            };

            Action<float> onPinch = (diff) =>
            {
                viewScaleResize.ChangeRateFromDiff(diff);
            };

            // クラスを初期化
            swipe = new OperateSwipe(onPositionChange);
            pinch = new OperatePinch(onPinch);


            // Every rate change made by pinching, tweening or SetInit is pushed into the slider,
            // if one is set.
            viewScaleResize.OnChangeRate
                           .Subscribe(rate =>
                           {
                               if (slider != null)
                               {
                                   slider.value = rate;
                               }
                           })
                           .AddTo(gameObject);

            // スライダーはEditor上で操作する場合もあるので、Bind判定
            // Optional
            if (slider != null)
            {
                (var current, var min, var max) = viewScaleResize.GetInfo;
                // The slider takes its current value and range from the scale helper, so it cannot
                // go past minRate or maxRate.
                slider.value = current;
                slider.minValue = min;
                slider.maxValue = max;

                // Moving the slider changes the rate, completing the two-way link with the
                // subscription above.
                slider.OnValueChangedAsObservable()
                      .Subscribe((rate) =>
                      {
                          viewScaleResize.ChangeRate(rate);
                      })
                      .AddTo(gameObject);
            }
        }

        /// <summary>
        /// Holding the Z key adds one to dragCount and releasing it takes one away, so one real
        /// drag plus Z reaches the pinch count of 2.
        /// </summary>
        private void Update()
        {
            // 2c
            if (UnityEngine.Input.GetKeyDown(KeyCode.Z))
            {
                dragCount++;
            }
            // 2cUp
            else if (UnityEngine.Input.GetKeyUp(KeyCode.Z))
            {
                dragCount--;
            }

            // Pinch handling in Update runs only while exactly two drags are counted.
            if (dragCount != 2)
            {
                return;
            }

            // Fewer than two touches resets the pinch so it starts fresh next time; exactly two
            // feeds the pinch each frame.
            int count = TouchExtensions.GetTouchCount();
            // キーを離したタイミングでリセット
            if (count < 2)
            {
                pinch.Reset();
            }
            if (count == 2)
            {
                // 指が移動してるはずなので、ピンチする
                pinch.Pinch(count);
            }
        }

        #region 外部から呼べる系のアレ

        /// <summary>
        /// 拡大率の初期化
        /// 画面の表示座標の初期化
        /// </summary>
        public void SetInit(Vector2 displaySize, Vector2 maxPosition, Vector2 focusPosition)
        {
            InitView(displaySize, maxPosition, focusPosition);
            // After setup the zoom is forced to maxRate (1.0) and the view goes back to its start
            // position.
            viewScaleResize.ChangeRate(maxRate);
            viewMovePosition.SetInitPosition();
        }

        public void SetTap(Action onTap)
        {
            tap = null;
            // Replaces any earlier tap handler, so only the last SetTap callback fires.
            tap = new OperateTap(onTap);
        }

        public void SetPositionUseTween(Vector3 target, Vector3 self, Action onStart = null, Action onComplete = null)
        {
            (var current, var min, var max) = viewScaleResize.GetInfo;

            // Keeps the current rate unless it is below the midpoint; with min 0.5 and max 1.0, a
            // current 0.6 becomes 0.75, while 0.9 stays 0.9.
            float rate = current;
            float average = (min + max) / 2;
            if (average > current)
            {
                rate = average;
            }
            // The tween gets the chosen rate before the scale is changed, so the target position
            // is worked out for the final zoom.
            viewMovePosition.SetPositionTween(target, self, onStart, onComplete, rate);

            viewScaleResize.ChangeRate(rate);
        }

        #endregion 外部から呼べる系のアレ

        #region タッチ系

        public override void OnBeginDrag(PointerEventData eventData)
        {
            OnPointerDownAction?.Invoke();

            // Starting a drag cancels a prepared tap, so a drag ending over the board does not
            // also count as a tap.
            tap?.CancelPrepare();
            dragCount++;
            // The first drag starts a swipe; a second one stops the swipe and resets the pinch so
            // the two-finger gesture starts from zero.
            if(dragCount == 1)
            {
                swipe.OnBeginDrag(eventData);
            }
            else if(dragCount == 2)
            {
                swipe.ResetPosition();
                pinch.Reset();
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // A drag that arrives with no OnBeginDrag counted is treated as a one-finger swipe.
            if(dragCount == 0)
            {
                dragCount = 1;
            }

            if(dragCount == 1)
            {
                swipe.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // With one drag the swipe ends and the count drops to 0. With two, both gestures reset
            // and the count goes straight to 0; a finger still down then swipes again on its next
            // OnDrag, which raises the count back to 1.
            if (dragCount == 1)
            {
                swipe.OnEndDrag(eventData);
            }
            else if (dragCount == 2)
            {
                pinch.Reset();
                dragCount = 0;
                swipe.ResetPosition();
                return;
            }

            // Keeps dragCount from going below 0.
            if (dragCount > 0)
            {
                dragCount--;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // A tap is prepared on press and fired on release; a drag in between cancels it.
            tap?.SetPrepare();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            tap?.Tap();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        #endregion タッチ系
    }
}
