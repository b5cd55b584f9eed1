// A file that the server does not have (HTTP 404).
using System;

namespace Jallalio.Networking
{
    public class NotFoundException : Exception
    {
        public NotFoundException(string url) : base(url)
        {
        }
    }
}
