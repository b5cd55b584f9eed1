/*
 * A load that can be polled and disposed, exposing isDone, progress, error and an ID, with a
 * bundle getter and a priority update.
 */
using System;
using UnityEngine;

namespace Jallalio
{
    public interface IAssetBundleRequest : IDisposable
    {
        bool isDone { get; }
        float progress { get; }
        Exception error { get; }
        LoadPriority priority { get; }
        long requestID { get; }

        AssetBundle GetAssetBundle();
        void UpdatePriority(LoadPriority priority);
    }
}
