// Turns the error of a request into the popup that the player answers: retry or title for a timeout or no connection, title otherwise.
using System;
using UnityEngine;

namespace Jallalio.Networking
{
    public static class RequestExceptionHandler
    {
        public static IObservable<T> Handle<T>(Exception e, IObservable<T> retryStream)
        {
            Debug.LogException(e);
            Loading.Instance.Hide();
            switch (e)
            {
                case TimeoutException _:
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry(ErrorCode.ConnectionTimeout, retryStream);
                case CanNotReachableException _:
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry(ErrorCode.ConnectionNotReachable, retryStream);
                case ResponseHeaderParseException _:
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.ResponseHeaderParseFailed);
                case ResponseBodyParseException _:
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.ResponseBodyParseFailed);
                default:
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.UnknownError);
            }
        }
    }
}
