// A bundle that was downloaded but could not be loaded (its file does not match the catalog); it is removed, so a retry downloads it again.
using System;

namespace Jallalio
{
    public class RetryableAssetBundleLoadFailedException : Exception
    {
        public RetryableAssetBundleLoadFailedException(string assetBundleName) : base(assetBundleName)
        {
        }
    }
}
