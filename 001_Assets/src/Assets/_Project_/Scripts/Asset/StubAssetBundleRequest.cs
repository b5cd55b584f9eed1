/*
 * Stands in for an asset bundle request that is already finished. It reports done with full
 * progress and no error, returns no bundle, and takes the next shared request ID, starting at 1.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    internal class StubAssetBundleRequest : IAssetBundleRequest
    {
	    private static long SharedRequestID = 0;
	    
        public StubAssetBundleRequest(LoadPriority priority)
        {
			this.priority = priority;
			this.requestID = ++SharedRequestID;
	    }

        public bool isDone => true;
        public float progress => 1;
        public Exception error => null;
        public LoadPriority priority { get; private set; }
        public long requestID { get; private set; }

        public void UpdatePriority(LoadPriority priority)
        {
			// Priority can only be raised, never lowered.
			if (this.priority < priority)
				this.priority = priority;
        }
        
        public AssetBundle GetAssetBundle()
        {
            return null;
        }
        
        public void Dispose()
        {

        }
    }
}
