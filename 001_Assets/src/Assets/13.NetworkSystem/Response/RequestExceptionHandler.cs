/*
 * Wrap failures in parsing a response header or body in separate exception types that keep the
 * original message and inner exception and log it when built.
 */
using System;
using UnityEngine;

namespace Jallalio.Networking
{
    public class ResponseHeaderParseException : Exception
    {
        public ResponseHeaderParseException(Exception e) : base(e.Message, e)
        {
            Debug.LogException(e);
        }
    }

    public class ResponseBodyParseException : Exception
    {
        public ResponseBodyParseException(Exception e) : base(e.Message, e)
        {
            Debug.LogException(e);
        }
    }
}
