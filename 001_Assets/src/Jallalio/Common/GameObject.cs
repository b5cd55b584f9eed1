/*
 * Returns the component of type T already on the GameObject, adding one only when GetComponent
 * finds none, so repeated calls don't stack duplicates.
 */
using UnityEngine;

namespace Jallalio {
    public static class GameObjectExtensions {
        public static T GetOrAddComponent<T> (this GameObject gameObject)
        where T : Component {
            var component = gameObject.GetComponent<T> ();

            if (component == null) {
                component = gameObject.AddComponent<T> ();
            }

            return component;
        }
    }
}
