// The other downloaded files (the sounds): the list of their hashes and sizes (MasterServerURLRoot + "others/catalog.txt", one file a line:
// its path under the root, the MD5 of the file and its size in bytes, tab-separated), their download to persistentDataPath/others/,
// the check of a local file against the list, and its removal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Jallalio.Networking;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    /// <summary>
    /// One static dictionary, shared by all callers, holds the parsed list; before Initialize
    /// delivers, CheckHash returns false and GetBytes returns 0 for every path.
    /// </summary>
    public static class OtherAssetManager
    {
        /// <summary>
        /// CheckHash compares hash against lowercase hex, so the list must use that case; bytes
        /// goes through int.Parse.
        /// </summary>
        class Entry
        {
            public string hash;
            public int bytes;
        }

        private const float TIME_OUT_TIME_SEC = 30f;

        private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        public static string URLRoot { get { return Environment.MasterServerURLRoot + "others/"; } }

        public static string LocalPathRoot { get { return Application.persistentDataPath + "/others/"; } }

        public static IObservable<Unit> Initialize()
        {
            return HTTPRequestUtil.Send(new HttpRequestMessage(HttpMethod.Get, URLRoot + "catalog.txt"), TIME_OUT_TIME_SEC, null)
                .Select(data =>
                {
                    entries.Clear();
                    // Trim strips the '\r' of a CRLF line and blank lines are skipped; a line with
                    // fewer than three tab cells, or a size that is not an integer, ends the
                    // stream in an error.
                    foreach (var line in Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                    {
                        var cells = line.Split('\t');
                        // A path listed twice keeps its last line.
                        entries[cells[0]] = new Entry { hash = cells[1], bytes = int.Parse(cells[2]) };
                    }
                    return Unit.Default;
                });
        }

        public static void Reset()
        {
            entries.Clear();
        }

        public static IObservable<float> DownloadAsset(string url, int bytes)
        {
            var free = DiskSpace.FreeSize;
            if (free < bytes)
                return Observable.Throw<float>(new DiskspaceShortageException(bytes, free));
            // url must start with URLRoot and the rest is kept under LocalPathRoot, so URLRoot +
            // "se/a.acb" is saved at LocalPathRoot + "se/a.acb".
            return HTTPRequestUtil.Download(url, LocalPathRoot + url.Substring(URLRoot.Length), TIME_OUT_TIME_SEC);
        }

        public static bool CheckHash(string localPath)
        {
            // localPath must start with LocalPathRoot; a path missing from the list returns false
            // without reading the file.
            return entries.TryGetValue(localPath.Substring(LocalPathRoot.Length), out var entry)
                && Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(localPath))) == entry.hash;
        }

        public static int GetBytes(string shortPath)
        {
            // An unknown path gives 0, which always passes the free-space check of DownloadAsset.
            return entries.TryGetValue(shortPath, out var entry) ? entry.bytes : 0;
        }

        public static void DeleteAsset(string localPath)
        {
            if (File.Exists(localPath))
                File.Delete(localPath);
        }
    }
}
