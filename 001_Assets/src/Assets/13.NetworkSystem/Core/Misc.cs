// Small helpers of the game: MD5 of a string (the UID hash), RSA encryption with a public key in XML form (the UID token), and an
// event sent to every active GameObject (SceneManagerBase's scene-initialized notice).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio
{
    public static class Misc
    {
        public static string StringToMd5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        public static string RSAEncrypt(string text, string publicKey)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publicKey);
            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), false));
        }

        public static void ExecuteEventsToAllGameObjects<T>(ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
        {
            foreach (var gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                ExecuteEvents.Execute(gameObject, null, functor);
            }
        }
    }
}
