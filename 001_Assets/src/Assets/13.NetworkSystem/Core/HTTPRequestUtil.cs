// The HTTP side of the request layer: the common request headers (UID hash and token, the last response token, the master version),
// file downloads, and the sending itself: on a worker thread, its end (or its timeout, in frame-loop time) seen on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Jallalio.Networking
{
    public static class HTTPRequestUtil
    {
        /// <summary>
        /// Every request shares this client. Its own timeout is off because Poll measures the
        /// timeout itself, as time with no new bytes, and stops a request through the cancellation
        /// token.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// The UID hash and token are read from UID on each call, and the sqlite version goes out
        /// as decimal text.
        /// </summary>
        public static Dictionary<string, string> CreateCommonHeaders(string token, int sqliteVersion)
        {
            return new Dictionary<string, string>
            {
                { "X-Uid-Hash", UID.GetUIDHash() },
                { "X-Uid-Token", UID.GetUIDToken() },
                { "X-Token", token },
                { "X-Sqlite-Version", sqliteVersion.ToString() },
            };
        }

        /// <summary>
        /// Progress from Send goes straight to the observer as fractions of Content-Length. Once
        /// the whole body is in, the folder is created, the file is written in one piece, and 1 is
        /// sent before completion.
        /// </summary>
        public static IObservable<float> Download(string url, string saveTo, float timeoutSec)
        {
            return Observable.Create<float>(observer =>
                Send(new HttpRequestMessage(HttpMethod.Get, url), timeoutSec, observer.OnNext).Subscribe(data =>
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(saveTo));
                    File.WriteAllBytes(saveTo, data);
                    observer.OnNext(1f);
                }, observer.OnError, observer.OnCompleted));
        }

        public static IObservable<byte[]> Send(HttpRequestMessage request, float timeoutSec, Action<float> onProgress)
        {
            return Observable.FromCoroutine<byte[]>(observer => Poll(request, timeoutSec, onProgress, observer));
        }

        private static IEnumerator Poll(HttpRequestMessage request, float timeoutSec, Action<float> onProgress, IObserver<byte[]> observer)
        {
            var url = request.RequestUri.ToString();
            var cancel = new CancellationTokenSource();
            // Slot 0 counts the bytes received so far, which the worker writes with Interlocked.
            // Slot 1 holds Content-Length, or 0 when the response has none.
            var received = new long[2];
            var task = Task.Run(() => Receive(request, received, cancel.Token));
            var start = Time.realtimeSinceStartup;
            var lastReceived = 0L;
            while (!task.IsCompleted)
            {
                var nowReceived = Interlocked.Read(ref received[0]);
                // The timeout is idle time: each frame that sees new bytes restarts the clock.
                // With timeoutSec 30, a download that keeps receiving for minutes goes on, while
                // 30 seconds without a byte ends it, and that includes the wait for the headers.
                if (nowReceived != lastReceived)
                {
                    lastReceived = nowReceived;
                    start = Time.realtimeSinceStartup;
                }
                if (Time.realtimeSinceStartup - start >= timeoutSec)
                {
                    // Cancelling stops the worker's SendAsync or ReadAsync; the observer gets the
                    // TimeoutException instead of the worker's own error.
                    cancel.Cancel();
                    observer.OnError(new TimeoutException(url));
                    yield break;
                }
                // Progress is sent only when the length is known, since a length of 0 would divide
                // by zero.
                if (onProgress != null && received[1] > 0)
                {
                    onProgress((float)Interlocked.Read(ref received[0]) / received[1]);
                }
                yield return null;
            }

            var error = task.Exception?.InnerException;
            // A HttpRequestException with no status code means no HTTP response came back at all,
            // so it becomes CanNotReachableException. One raised by EnsureSuccessStatusCode
            // carries its status and, like NotFoundException, passes on unchanged.
            if (error is HttpRequestException httpError && httpError.StatusCode == null)
            {
                error = new CanNotReachableException(url, httpError);
            }
            if (error != null)
            {
                observer.OnError(error);
                yield break;
            }
            observer.OnNext(task.Result);
            observer.OnCompleted();
        }

        private static async Task<byte[]> Receive(HttpRequestMessage request, long[] received, CancellationToken cancel)
        {
            // ResponseHeadersRead returns once the headers are in, so the body is read in chunks
            // below and progress can be counted.
            using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel))
            {
                // This is checked before EnsureSuccessStatusCode, so a 404 surfaces as
                // NotFoundException rather than as a generic HTTP error.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new NotFoundException(request.RequestUri.ToString());
                }
                response.EnsureSuccessStatusCode();
                received[1] = response.Content.Headers.ContentLength ?? 0;
                var stream = await response.Content.ReadAsStreamAsync(cancel);
                var body = new MemoryStream();
                var buffer = new byte[64 * 1024];
                int count;
                while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, cancel)) > 0)
                {
                    body.Write(buffer, 0, count);
                    Interlocked.Add(ref received[0], count);
                }
                return body.ToArray();
            }
        }
    }
}
