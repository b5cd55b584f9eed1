/*
 * Static helper that logs a URL and opens it with Application.OpenURL.
 */
using UnityEngine;

namespace Jallalio
{
    /// <summary>
    /// ブラウザ制御用クラス
    /// </summary>
    public static class WebBrowser
    {
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            Application.OpenURL(url);
        }
    }
}
