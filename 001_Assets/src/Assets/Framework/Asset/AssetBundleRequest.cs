// A download of one asset bundle waiting for its turn in the download counter: its priority and the order it was asked in.
namespace Jallalio
{
    public class AssetBundleRequest
    {
        private static long SharedRequestID = 0;

        public AssetBundleRequest(LoadPriority priority)
        {
            this.priority = priority;
            this.requestID = ++SharedRequestID;
        }

        public LoadPriority priority { get; private set; }
        public long requestID { get; private set; }
    }
}
