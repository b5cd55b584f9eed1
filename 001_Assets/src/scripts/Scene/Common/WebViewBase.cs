/*
 * Base class for a Unity component that shows a UniWebView sized to sizeRect and loads the URL
 * supplied by the subclass's GetURL. Open destroys any earlier view, builds a new one with the
 * common request headers, and shows it. It then relays the view's close, page-error and message
 * callbacks through subjects exposed as OnOpen, OnClose, OnError and OnMessage. A message whose
 * path is close is handled like a platform close request: the view is destroyed and OnClose fires.
 * OnDestroy releases the view and disposes the four subjects.
 */
using System;
using Jallalio.Networking;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public abstract class WebViewBase : MonoBehaviour
    {
        /// <summary>
        /// The web view is laid out to match this rect's area.
        /// </summary>
        [SerializeField] protected RectTransform sizeRect;
        UniWebView uniWebView;
        /// <summary>
        /// Subclasses supply the page address; it is read once per Open call.
        /// </summary>
        protected abstract string GetURL();
        /// <summary>
        /// These subjects are hot, so a subscriber attached after Open misses that call's OnOpen
        /// event.
        /// </summary>
        Subject<Unit> onOpen = new Subject<Unit>();
        Subject<Unit> onClose = new Subject<Unit>();
        Subject<Exception> onError = new Subject<Exception>();
        Subject<UniWebViewMessage> onMessage = new Subject<UniWebViewMessage>();
        public IObservable<Unit> OnOpen => onOpen.AsUnitObservable();
        public IObservable<Unit> OnClose => onClose.AsUnitObservable();
        public IObservable<Exception> OnError => onError.AsObservable();
        public IObservable<UniWebViewMessage> OnMessage => onMessage.AsObservable();
        public void Open()
        {
            string url = GetURL();
            Debug.Log("WebView Open : " + url);
            // Destroying the earlier view first keeps at most one UniWebView component from this
            // class on the object.
            DisposeUniWebView();

            uniWebView = gameObject.AddComponent<UniWebView>();
            uniWebView.ReferenceRectTransform = sizeRect;
            // The headers from the shared HTTP helper are set before Load so that the first
            // request carries them.
            var headers = HTTPRequestUtil.CreateCommonHeaders(string.Empty, 0);

            foreach (var header in headers)
            {
                uniWebView.SetHeaderField(header.Key, header.Value);
            }

            uniWebView.SetBackButtonEnabled(true);
            uniWebView.Load(url, false);
            uniWebView.Show();
            // OnOpen fires right after Show, before the page has finished loading.
            onOpen.OnNext(Unit.Default);

            // Returning true lets the view close. The component is already destroyed and the field
            // nulled, so the next Open starts fresh.
            uniWebView.OnShouldClose += (view) =>
            {
                DisposeUniWebView();
                onClose.OnNext(Unit.Default);
                return true;
            };

            // Page errors are wrapped in WebViewException, which carries the error code and
            // message.
            uniWebView.OnPageErrorReceived += (view, errorCode, errorMessage) =>
            {
                onError.OnNext(new WebViewException(errorCode, errorMessage));
            };

            uniWebView.OnMessageReceived += (webView, message) =>
            {
                onMessage.OnNext(message);
            };

            OnMessage
                .Subscribe(msg =>
                {
                    Debug.Log("WebView ReceivedMessage " + msg.Path);
                    switch (msg.Path)
                    {
                        // A page can ask to close itself by sending a message with the path close.
                        case "close":
                            DisposeUniWebView();
                            onClose.OnNext(Unit.Default);
                            break;
                    }
                })
                .AddTo(this);
        }

        public void ReloadPage()
        {
            if (uniWebView != null)
                uniWebView.Reload();
        }

        private void DisposeUniWebView()
        {
            if (uniWebView != null)
            {
                Destroy(uniWebView);
                uniWebView = null;
            }
        }

        private void OnDestroy()
        {
            DisposeUniWebView();
            onOpen.Dispose();
            onError.Dispose();
            onClose.Dispose();
            onMessage.Dispose();
        }
    }

    public class WebViewException : Exception
    {
        /// <summary>
        /// The message is formatted as code, space, colon, space, message; for example, 404 and Not
        /// Found give "404 : Not Found".
        /// </summary>
        public WebViewException(int errorCode, string errorMessage) : base(errorCode + " : " + errorMessage)
        {
        }
    }
}
