/*
 * True when the key is held, pressed or released during the current frame.
 */
using UnityEngine;

namespace Jallalio.UI.Touch
{
    public static class InputExtensions
    {
        public static bool IsKey(KeyCode key)
        {
            if (Input.GetKey(key) || Input.GetKeyDown(key) || Input.GetKeyUp(key)) {
                return true;
            }
            return false;
        }
    }
}
