// Too little free disk space for a download: the size needed and the size free, in bytes.
using System;

namespace Jallalio.Networking
{
    public class DiskspaceShortageException : Exception
    {
        public DiskspaceShortageException(long need, long free) : base("need " + need + " bytes, free " + free + " bytes")
        {
        }
    }
}
