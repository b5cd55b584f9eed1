/*
 * Shows an event's point image and amount in the header; SetEventPoint passes the event id to the
 * image through its eventId value and writes the amount as plain digits.
 */
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderEventPoint : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private Jallalio.UI.EventPointImage imgEventPoint = null;

        [SerializeField]
        private UnityEngine.UI.Text txtAmount = null;

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetEventPoint(int eventId, int amount)
        {
            imgEventPoint.eventId.Value = eventId;
            txtAmount.text = amount.ToString();
        }
    }
}
