/*
 * LongPressHandler times how long the pointer has been held, using scaled Time.deltaTime, and
 * raises three events. onLongPressEnter fires once when the hold reaches thresholdPressTime, and
 * onLongPressing fires on each later frame while the pointer is still held. onLongPressExit fires
 * when a press that reached the threshold is released or the pointer leaves. ButtonEx feeds it
 * pointer events and uses OnPointerUp's result to block the click after a long press.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Jallalio.UI
{
    public class LongPressHandler : MonoBehaviour
    {
        public float thresholdPressTime = 1;
        
        private float pressingSeconds;
        private bool isPressing;
        
        [HideInInspector]
        public UnityEvent onLongPressEnter = new UnityEvent();

        [HideInInspector]
        public UnityEvent onLongPressExit = new UnityEvent();

        [HideInInspector]
        public UnityEvent onLongPressing = new UnityEvent();

        private bool isEnable = true;
        
        /// <summary>
        /// isEnable goes false on the frame the threshold is crossed, so Enter fires once and
        /// onLongPressing starts on the following frame. With threshold 1 at 60 fps, Enter fires on
        /// about the 60th held frame; a threshold of 0 fires on the first frame.
        /// </summary>
        private void Update()
        {
            if (isPressing && isEnable)
            {
                pressingSeconds += Time.deltaTime;
                if (pressingSeconds >= thresholdPressTime)
                {
                    onLongPressEnter.Invoke();
                    isEnable = false;
                }
            }
            else if (isPressing && pressingSeconds >= thresholdPressTime)
            {
                onLongPressing.Invoke();
            }
        }
        
        public void OnPointerDown()
        {
            isPressing = true;
        }

        //実行される可能性があるかを返す
        public bool OnPointerUp()
        {
            // The result is true only when the threshold was reached; all press state is then
            // reset so the next press starts from zero.
            bool isDetectingLongTime = pressingSeconds >= thresholdPressTime;
            
            if (isDetectingLongTime)
            {
                onLongPressExit.Invoke();
            }
            
            pressingSeconds = 0;
            isEnable = true;
            isPressing = false;

            return isDetectingLongTime; 
        }
        
        public void OnPointerEnter()
        {
            
        }
        
        /// <summary>
        /// Leaving the button ends the press the same way as a release, so dragging off cancels a
        /// long press in progress.
        /// </summary>
        public void OnPointerExit()
        {
            if (pressingSeconds >= thresholdPressTime)
            {
                onLongPressExit.Invoke();
            }
            
            pressingSeconds = 0;
            isEnable = true;
            isPressing = false;
        }
    }

}
