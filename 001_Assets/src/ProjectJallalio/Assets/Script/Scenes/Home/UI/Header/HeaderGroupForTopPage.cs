/*
 * Bundles the top page's header widgets so callers can reach each one through its public field.
 * SetActive toggles only the shared root and leaves each widget's own active state as it was, so
 * widgets that were hidden stay hidden when the group reappears.
 */
using UnityEngine;

namespace Jallalio.Home
{
    public class HeaderGroupForTopPage : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        public UI.HeaderUserIcon userIcon = null;

        [SerializeField]
        public UI.HeaderUserLv userLv = null;

        [SerializeField]
        public UI.HeaderStamina stamina = null;

        [SerializeField]
        public UI.HeaderGold gold = null;

        [SerializeField]
        public UI.HeaderCrystal crystal = null;

        [SerializeField]
        public UI.HeaderPresent present = null;

        [SerializeField]
        public UI.HeaderInfo info = null;

        [SerializeField]
        public UI.HeaderBanners banners = null;

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }
    }
}
