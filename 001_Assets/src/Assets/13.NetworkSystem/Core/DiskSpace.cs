// The free disk space, in bytes, of the drive that holds Application.persistentDataPath.
using System.IO;
using UnityEngine;

namespace Jallalio
{
    public static class DiskSpace
    {
        public static long FreeSize
        {
            get { return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace; }
        }
    }
}
