/*
 * Downloads images by URL into persistent storage, decodes them into textures, and hands each
 * texture to callers as an observable. LoadImage wraps WaitForWWW, which normalizes the URL and
 * reuses a loaded texture if one exists. Otherwise it joins or starts a shared LoadingWWW
 * download, reads the saved file into a LoadedTexture, and drops its hold on the download.
 * Downloads and textures are shared through reference counts in the static maps mLoading and
 * mLoaded. A texture hold taken on success is released when the caller's GameObject is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UniRx;
using UniRx.Triggers;
using UnityEngine;


namespace Jallalio.Networking
{
    public static class WebImageManager
    {
        /// <summary>
        /// Fires Unload once, the first time ReferenceCount is set to 0 or below, and any later set
        /// throws. An object must therefore leave its map once unloaded. A new object starts at 0
        /// but stays loaded until a set, for example ++ to 1 and then -- to 0.
        /// </summary>
        public abstract class ReferenceCounter
        {
            private int referenceCount;

            private bool unloaded;

            protected ReferenceCounter ()
            {
                this.referenceCount = 0;
                this.unloaded = false;
            }

            public int ReferenceCount
            {
                get
                {
                    return this.referenceCount;
                }

                set
                {
                    if (this.unloaded) {
                        throw new Exception ("Already unloaded.");
                    }

                    this.referenceCount = value;

                    if (this.referenceCount <= 0) {
                        this.unloaded = true;
                        this.Unload ();
                    }
                }
            }

            protected abstract void Unload ();
        }

        public class LoadedTexture : ReferenceCounter
        {
            private readonly Texture2D texture;

            /// <summary>
            /// Starts as an empty 0x0 texture with NotFilled set until Load fills it with image
            /// bytes.
            /// </summary>
            public LoadedTexture ()
            {
                NotFilled = true;

                texture = new Texture2D (0, 0, TextureFormat.ARGB4444, false);
                texture.wrapMode = TextureWrapMode.Clamp;
            }

            public Texture Texture { get { return texture; } }

            public bool NotFilled { get; private set; }

            public void Load (byte [] bytes)
            {
                // Cleared before decoding, so a failed decode still counts as filled and is only
                // logged.
                NotFilled = false;

                if (!texture.LoadImage (bytes)) {
                    Debug.LogError ("Load image failure: " + bytes.Length);
                }
            }

            protected override void Unload ()
            {
                UnityEngine.Object.DestroyImmediate (this.texture);
            }
        }

        public class LoadingWWW : ReferenceCounter
        {
            public readonly string url;
            public readonly string outPath;
            private readonly IDisposable disposable;

            /// <summary>
            /// A URL already in mUsedPaths is done at once with no request, because its file is
            /// expected at outPath. Low disk space ends the load with an error instead.
            /// </summary>
            public LoadingWWW (string url, string outPath)
            {
                this.url = url;
                this.outPath = outPath;

                if (mUsedPaths.Contains(url)) {
                    isDone = true;
                    return;
                }

                var free = DiskSpace.FreeSize;
                if (free < DownloadDiskMinimumFreeSize) {
                    error = new DiskspaceShortageException(DownloadDiskMinimumFreeSize, free);
                    isDone = true;
                    return;
                }

                mUsedPaths.Add(url);
                this.disposable = Download (url, outPath).Subscribe (
                    _ => { },
                    e => {
                        // Forgetting the URL on failure lets a later request try the download
                        // again.
                        mUsedPaths.Remove(url);
                        this.isDone = true;
                        this.error = e;
                    },
                    () => {
                        this.isDone = true;
                    }
                );
            }

            public bool isDone { get; private set; }
            public Exception error { get; private set; }

            /// <summary>
            /// If the last holder leaves before completion, the URL is removed from mUsedPaths so a
            /// later request downloads again. The subscription is then disposed.
            /// </summary>
            protected override void Unload ()
            {
                if (!this.isDone) {
                    mUsedPaths.Remove(this.url);
                }
                this.disposable?.Dispose ();
            }
        }

        private static Dictionary<string, LoadingWWW> mLoading = new Dictionary<string, LoadingWWW> ();

        private static Dictionary<string, LoadedTexture> mLoaded = new Dictionary<string, LoadedTexture> ();

        private const int TIME_OUT_TIME_SEC = 30;

        // ディスク容量残量警告の下限(byte)
        private const long DownloadDiskMinimumFreeSize = 1024L * 1024L * 3L;

        // 同じパスの画像を２回以上ダウンロードしないように管理する
        private static List<string> mUsedPaths = new List<string>();

        private static bool ReferenceTexture (string url)
        {
            if (mLoaded.ContainsKey (url)) {
                var loaded = mLoaded [url];
                loaded.ReferenceCount++;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Drops a holder. At 0 or below, Unload has just destroyed the texture, so its entry is
        /// removed.
        /// </summary>
        private static void UnreferenceTexture (string url)
        {
            if (mLoaded.ContainsKey (url)) {
                var loaded = mLoaded [url];
                loaded.ReferenceCount--;
                if (loaded.ReferenceCount <= 0) {
                    mLoaded.Remove (url);
                }
            }
        }

        private static bool ReferenceWWW (string url)
        {
            if (mLoading.ContainsKey (url)) {
                var loading = mLoading [url];
                loading.ReferenceCount++;
                return true;
            } else {
                return false;
            }
        }

        private static void UnreferenceWWW (string url)
        {
            if (mLoading.ContainsKey (url)) {
                var loading = mLoading [url];
                loading.ReferenceCount--;
                if (loading.ReferenceCount <= 0) {
                    mLoading.Remove (url);
                }
            }
        }

        /// <summary>
        /// Completes after one texture. The hook that releases that texture when the reference
        /// object is destroyed is set only on completion, so an error path takes no texture hold
        /// that needs it.
        /// </summary>
        public static IObservable<Texture> LoadImage (string url, GameObject reference)
        {
            return Observable.Create<Texture> (
                observer => {
                    return Observable.FromCoroutine<Texture> ((o, t) => WaitForWWW (o, t, url))
                    .Subscribe (
                        observer.OnNext,
                        observer.OnError,
                        () => {
                            reference.OnDestroyAsObservable ()
                            .Take (1)
                            .Finally (
                                () => {
                                    UnreferenceTexture (url);
                                }
                            )
                            .Subscribe ();

                            observer.OnCompleted ();
                        }
                    );
                }
            );
        }


        private static IEnumerator WaitForWWW (IObserver<Texture> observer, CancellationToken token, string url)
        {
            // Relative names become server paths and get a .png suffix: chara/01 turns into
            // ImageServerURLRoot + images/chara/01.png.
            if (!url.StartsWith("http", StringComparison.Ordinal)) {
                url = Environment.ImageServerURLRoot + "images/" + url;
            }

            if (!url.EndsWith (".png", StringComparison.Ordinal)) {
                url += ".png";
            }

            if (ReferenceTexture (url)) {
                observer.OnNext (mLoaded [url].Texture);
                observer.OnCompleted ();
                yield break;
            }

            // For a URL under ImageServerURLRoot, the saved file mirrors its path under
            // persistentDataPath, for example images/chara/01.png, which is inside the folder
            // ClearCache deletes.
            var urlWithoutHost = url.Replace (Environment.ImageServerURLRoot, string.Empty);
            var outPath = Path.Combine (Application.persistentDataPath, urlWithoutHost);
            // A new LoadingWWW starts with 0 holders, so it is referenced right after being added.
            // Either way, this caller now holds one.
            if (!ReferenceWWW (url)) {
                mLoading.Add (url, new LoadingWWW (url, outPath));
                ReferenceWWW (url);
            }

            var loading = mLoading [url];
            yield return null;
            while (!loading.isDone && !token.IsCancellationRequested) {
                yield return null;
            }

            // Cancellation and download errors both drop this caller's hold on the download, but
            // only errors are reported.
            if (token.IsCancellationRequested) {
                UnreferenceWWW (url);
                yield break;
            }

            if (loading.error != null) {
                UnreferenceWWW (url);
                observer.OnError (loading.error);
                yield break;
            }

            // A texture entry may already exist from another caller; a new one starts with 0
            // holders.
            LoadedTexture loaded = null;
            if (!mLoaded.ContainsKey (url)) {
                loaded = new LoadedTexture ();
                mLoaded.Add (url, loaded);
            } else {
                loaded = mLoaded [url];
            }

            if (loaded.NotFilled) {
                // WWWからだとパスが引っかからない場合がある
                try
                {
                    var bytes = File.ReadAllBytes (outPath);
                    loaded.Load (bytes);
                }
                catch (Exception e)
                {
                    // On a read failure both holds are dropped. For a fresh texture at 0, the
                    // decrement reaches -1, which destroys it and removes its entry.
                    UnreferenceWWW (url);
                    UnreferenceTexture (url);
                    observer.OnError (e);
                    yield break;
                }
            }

            // This texture hold is the one released when the reference object is destroyed.
            // Dropping the download hold lets the last waiter unload the LoadingWWW, while its URL
            // stays in mUsedPaths.
            ReferenceTexture (url);
            UnreferenceWWW (url);

            observer.OnNext (mLoaded [url].Texture);
            observer.OnCompleted ();
        }

        private static IObservable<float> Download (string url, string outPath)
        {
            return HTTPRequestUtil.Download (url, outPath, TIME_OUT_TIME_SEC);
        }

        /// <summary>
        /// Deletes the images folder and empties all three collections directly, so no Unload runs
        /// for their entries and the next request downloads afresh.
        /// </summary>
        public static void ClearCache ()
        {
            var path = Path.Combine (Application.persistentDataPath, "images");
            if (Directory.Exists (path)) {
                Directory.Delete (path, true);
            }

            mLoaded.Clear ();
            mLoading.Clear ();
            mUsedPaths.Clear ();
        }
    }
}
