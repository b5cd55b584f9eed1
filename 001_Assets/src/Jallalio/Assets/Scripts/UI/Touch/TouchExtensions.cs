/*
 * Reads touches on a device and emulates them in the editor: the left mouse button is the first
 * touch, and holding Z while using it counts as a second touch.
 */
using UnityEngine;

namespace Jallalio.UI.Touch
{
    public static class TouchExtensions
    {
        const KeyCode EDITOR_TOUCH_KEY = KeyCode.Z;

        /// <summary>
        /// In the editor, Z alone counts as nothing, and the left button plus Z gives 2.
        /// </summary>
        public static int GetTouchCount()
        {
            int count = 0;
            if (Application.isEditor) {
                if (Input.GetMouseButtonDown(0)) {
                    count++;
                } else if (Input.GetMouseButton(0)) {
                    count++;
                } else if (Input.GetMouseButtonUp(0)) {
                    count++;
                }

                if (count == 0) {
                    return 0;
                }

                if (InputExtensions.IsKey(EDITOR_TOUCH_KEY)) {
                    count++;
                }
            } else {
                count = Input.touchCount;
            }
            return count;
        }


        /// <summary>
        /// Canceled doubles as "no touch". In the editor, index picks a mouse button, and a held
        /// button reports Moved even when it is still.
        /// </summary>
        public static TouchPhase GetTouch(int index)
        {
            if (Application.isEditor) {
                if (Input.GetMouseButtonDown(index)) {
                    return TouchPhase.Began;
                } else if (Input.GetMouseButton(index)) {
                    return TouchPhase.Moved;
                } else if (Input.GetMouseButtonUp(index)) {
                    return TouchPhase.Ended;
                }
            } else {
                // Out-of-range indices fall through to Canceled.
                if (index >= 0 && Input.touchCount > index) {
                    return Input.GetTouch(index).phase;
                }
            }
            return TouchPhase.Canceled;
        }


        /// <summary>
        /// In the editor only index 0 has a position, the mouse position, so a second touch reads
        /// Vector3.zero.
        /// </summary>
        public static Vector3 GetTouchPosition(int index)
        {
            if (Application.isEditor) {
                if (index == 0) {
                    TouchPhase phase = GetTouch(index);
                    if (phase != TouchPhase.Canceled) {
                        return Input.mousePosition;
                    }
                }
            } else {
                if (index >= 0 && Input.touchCount > index) {
                    return Input.GetTouch(index).position;
                }
            }
            return Vector3.zero;
        }
    }
}
