/*
 * Badge that shows or hides its whole GameObject and displays a count as decimal text, so 3
 * appears as "3".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
    public class FriendBadge : MonoBehaviour
    {
        [SerializeField]
        private Text txtCount;

        public void Show(bool show)
        {
            this.gameObject.SetActive(show);
        }

        public void SetCount(int count)
        {
            this.txtCount.text = count.ToString();
        }
    }
}
