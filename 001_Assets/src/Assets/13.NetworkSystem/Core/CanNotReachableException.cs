// A request that did not reach the server (no connection, connection refused).
using System;

namespace Jallalio.Networking
{
    public class CanNotReachableException : Exception
    {
        public CanNotReachableException(string url, Exception e) : base(url + ": " + e.Message, e)
        {
        }
    }
}
