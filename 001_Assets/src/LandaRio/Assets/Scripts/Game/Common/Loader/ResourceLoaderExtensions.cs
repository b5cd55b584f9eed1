// The logical path's own shortcut to ResourceLoader.LoadFromAssetBundleAsync: path.LoadFromAssetBundleAsync<T>(reference).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Jallalio
{
    public static class ResourceLoaderExtensions
    {
        /// <summary>
        /// Logs the path through Debug.LogFormat at call time, not on subscription, unless
        /// enableLogging is false. It then returns ResourceLoader's observable unchanged.
        /// </summary>
        public static IObservable<T> LoadFromAssetBundleAsync<T>(this string path, GameObject reference, bool enableLogging = true) where T : Object
        {
            if (enableLogging)
                Debug.LogFormat("LoadFromAssetBundleAsync {0}", path);
            return ResourceLoader.LoadFromAssetBundleAsync<T>(path, reference);
        }
    }
}
