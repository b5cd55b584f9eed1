/*
 * Keeps one random GUID string in PlayerPrefs, created on the first request, and derives an MD5
 * hash and an RSA-encrypted token from it.
 */
using System;
using UnityEngine;

namespace Jallalio.Networking
{
    public static class UID
    {
        private const string UID_KEY = "USER_UID";

        public static string GetUID()
        {
            if (PlayerPrefs.HasKey(UID_KEY))
            {
                return PlayerPrefs.GetString(UID_KEY);
            }

            // This branch runs only when no value is stored yet, so every later call reads back
            // this same string.
            var uid = Guid.NewGuid().ToString();
            PlayerPrefs.SetString(UID_KEY, uid);
            return uid;
        }

        public static string GetUIDHash()
        {
            return Misc.StringToMd5(UID.GetUID());
        }

        public static string GetUIDToken()
        {
            return Misc.RSAEncrypt(UID.GetUID(), Keystore.GetRSAPublicKey());
        }
    }
}
