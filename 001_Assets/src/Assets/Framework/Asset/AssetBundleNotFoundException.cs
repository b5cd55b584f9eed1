// A logical asset path that no bundle of the catalog holds.
using System;

namespace Jallalio
{
    public class AssetBundleNotFoundException : Exception
    {
        public AssetBundleNotFoundException(string path) : base(path)
        {
        }
    }
}
