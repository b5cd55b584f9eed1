/*
 * Extensions that reset a transform's local position, rotation and scale, and that fetch a
 * component, adding it only when absent.
 */
using UnityEngine;

namespace Jallalio
{
    public static class TransformExtension
    {
        /// <summary>
        /// Only local values change, so the world pose still follows the parent.
        /// </summary>
        public static void ResetTRS(this Transform t)
        {
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Same get-or-add pattern as GetOrAddComponent; from a Transform, the component is added
        /// to its GameObject.
        /// </summary>
        public static T AddOnceComponent<T>(this Transform t) where T : Component
        {
            var c = t.GetComponent<T>();
            if (c == null)
            {
                c = t.gameObject.AddComponent<T>();
            }
            return c;
        }

        public static T AddOnceComponent<T>(this GameObject g) where T : Component
        {
            var c = g.GetComponent<T>();
            if (c == null)
            {
                c = g.AddComponent<T>();
            }

            return c;
        }

    }
}
