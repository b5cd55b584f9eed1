// The request runner behind API.cs: subscribing queues it on API; run, it POSTs the body with the common headers, reads the
// envelope (Proto.Api.Response.Response, decrypted with API.Decrypt when Environment.UseAPIEncrypt), keeps the next token and the
// master version, sets TimeEx's clock to the server's time, parses the body, and hands the status to ResStatusHandler; network
// errors go to RequestExceptionHandler's popups.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Proto.Api.Response;
using UniRx;

namespace Jallalio.Networking
{
    public class RequestObject<T> : IObservable<RequestObject<T>>, IRequestObject
    {
        private const float TIME_OUT_SEC = 30f;

        private readonly string url;
        private readonly byte[] body;
        private readonly Func<byte[], T> parse;
        /// <summary>
        /// Holds the observers that have subscribed but have not yet been run. When the list is
        /// empty, IsCanceled is true, so a request whose subscribers all disposed before Run is
        /// skipped.
        /// </summary>
        private readonly List<IObserver<RequestObject<T>>> waiting = new List<IObserver<RequestObject<T>>>();
        private string errorMsg;

        public T Response { get; private set; }

        public ResStatusCode ResponseStatusCode { get; private set; }

        public bool IsCanceled
        {
            // Also true after Run, because Run moves every waiting observer out of the list.
            get { return waiting.Count == 0; }
        }

        public RequestObject(string url, byte[] body, Func<byte[], T> parse)
        {
            this.url = url;
            this.body = body;
            this.parse = parse;
        }

        public IDisposable Subscribe(IObserver<RequestObject<T>> observer)
        {
            // Each subscription enqueues this object again. The first Run takes every waiting
            // observer, so later queue entries find IsCanceled true.
            return Observable.Create<RequestObject<T>>(o =>
                {
                    waiting.Add(o);
                    API.Enqueue(this);
                    return Disposable.Create(() => waiting.Remove(o));
                })
                .Catch((Exception e) => RequestExceptionHandler.Handle(e, this))
                .SelectMany(r => ResStatusHandler.CheckResStatus(r, (int)r.ResponseStatusCode, r.errorMsg))
                .Subscribe(observer);
        }

        public void Run()
        {
            API.SetRunning(true);
            // Taking a snapshot and clearing the list before sending means observers that
            // subscribe while this request is in flight wait for a fresh Enqueue and Run.
            var observers = waiting.ToArray();
            waiting.Clear();

            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(body) };
            // The headers carry the token and SQLite version that Read stored from the previous
            // response.
            foreach (var header in HTTPRequestUtil.CreateCommonHeaders(API.LatestResponseToken, API.LatestSQLiteVersion))
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            HTTPRequestUtil.Send(request, TIME_OUT_SEC, null).Subscribe(data =>
            {
                // The running flag is cleared before Read and before any observer is notified.
                API.SetRunning(false);
                var error = Read(data);
                foreach (var observer in observers)
                {
                    // A Read error reaches every observer as OnError. Otherwise each observer
                    // receives this object and then completes.
                    if (error != null)
                    {
                        observer.OnError(error);
                        continue;
                    }
                    observer.OnNext(this);
                    observer.OnCompleted();
                }
            }, e =>
            {
                API.SetRunning(false);
                foreach (var observer in observers)
                {
                    observer.OnError(e);
                }
            });
        }

        private Exception Read(byte[] data)
        {
            global::Proto.Api.Response.Response envelope;
            try
            {
                envelope = global::Proto.Api.Response.Response.Parser.ParseFrom(Environment.UseAPIEncrypt ? API.Decrypt(data) : data);
            }
            catch (Exception e)
            {
                // A failed envelope parse returns before the token, version, server time or status
                // are touched.
                return new ResponseHeaderParseException(e);
            }

            // A missing header is replaced by a default ResponseHeader, so the stored token and
            // version are overwritten with its defaults rather than kept.
            var header = envelope.Header ?? new ResponseHeader();
            API.LatestResponseToken = header.Token;
            API.LatestSQLiteVersion = header.SqliteVersion;
            TimeEx.SetServerTime(header.ServerTime);
            ResponseStatusCode = (ResStatusCode)header.Status;
            errorMsg = header.ErrorMsg;

            // The header values above are already stored, so a body parse failure still updates
            // the token, server time and status.
            try
            {
                Response = parse(envelope.Body.ToByteArray());
            }
            catch (Exception e)
            {
                return new ResponseBodyParseException(e);
            }
            return null;
        }
    }
}
