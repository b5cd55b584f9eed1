/*
 * Opens the support FAQ page in the device browser. When the local user is loaded, the user's view
 * ID is appended as a uid query parameter; otherwise the plain page opens.
 */
using UnityEngine;
namespace Jallalio {
    public static class ContactUs {
        public const string SUPPORT_PAGE_URL = "https://www.game.example/faq/";
        public static void OpenSupportPage() {
            var url = SUPPORT_PAGE_URL;
            if (LocalUser.Instance.Loaded) {
                var uid = LocalUser.Instance.ViewUserID;
                url += "?uid=" + uid;
            }
            WebBrowser.OpenURL(url);
        }
    }
}
