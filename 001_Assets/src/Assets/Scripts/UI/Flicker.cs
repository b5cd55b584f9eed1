/*
 * Detects a flick. OnBeginDrag records the start position, and Update adds up time while a drag is
 * in progress. OnEndDrag computes the displacement and, if the release came before thresholdTime,
 * passes it to Flick. Flick compares the chosen axis with thresholdPositionValue and fires
 * OnPreview or OnNext.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Jallalio.UI.Touch;

namespace Jallalio.UI
{
    public class Flicker : TouchHandlerBase
    {
        /// <summary>
        /// Horizontal=水平 Vertical=垂直
        /// </summary>
        public enum FlickType
        {
            Horizontal,
            Vertical
        }

        private enum FlickDirection
        {
            Next,
            Preview
        }

        public FlickType flickType;

        public float elapsedTime;
        public float thresholdTime; //フリックの有効時間

        public float thresholdPositionValue; //ドラッグ移動量の閾値
        public Vector2 beginPosition;
        public Vector2 dragPosition;

        public bool isDrag; // ドラッグ中かどうか
        
        /// <summary>
        /// Both subjects are bound to the gameObject in Awake, so they are disposed when it is
        /// destroyed.
        /// </summary>
        public Subject<Unit> OnNext = new Subject<Unit>();
        public Subject<Unit> OnPreview = new Subject<Unit>();

        protected override void Awake()
        {
            base.Awake();
            OnNext.AddTo(gameObject);
            OnPreview.AddTo(gameObject);
        }

        /// <inheritdoc />
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            beginPosition = eventData.position;
            isDrag = true; //ドラッグ開始
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // dragPosition holds the displacement from the drag start, not an absolute position.
            dragPosition = eventData.position - beginPosition;
            isDrag = false; //ドラッグ終了

            //フリックの有効時間内にリリースされたかどうか
            Debug.Log($"elapsedTime = {elapsedTime}");
            // Time is measured with Time.deltaTime, so thresholdTime is in seconds. A release
            // exactly at the threshold does not count as a flick.
            if (elapsedTime < thresholdTime)
            {
                Flick(dragPosition);
            }

            //ドラッグ終了毎に初期化
            elapsedTime = 0.0f;
        }

        public void Update()
        {
            //ドラッグ中以外は時間計測を行わない
            if (isDrag)
            {
                elapsedTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Can also be called directly with a displacement.
        /// </summary>
        public void Flick(Vector2 move)
        {
            var target = 0.0f;
            if (flickType == FlickType.Horizontal)
            {
                target = move.x;
            }
            else
            {
                target = move.y;
            }

            // A movement larger than the threshold fires OnPreview, and one smaller than its
            // negative fires OnNext. For example, with a threshold of 50 on the Horizontal axis, x
            // = 80 fires OnPreview and x = -80 fires OnNext. Values from -50 to 50, ends included,
            // fire nothing.
            if (target > thresholdPositionValue)
            {
                OnPreview.OnNext(Unit.Default);
            }
            else if (target < -thresholdPositionValue)
            {
                OnNext.OnNext(Unit.Default);
            }
        }
    }
}
