/*
 * Header gold display; unlike the other counters, it formats the number with the FormatGold
 * extension rather than plain ToString.
 */
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderGold : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private UnityEngine.UI.Text txtGold = null;

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetGold(int gold)
        {
            var txt = gold.FormatGold();
            txtGold.text = txt;
        }
    }
}
