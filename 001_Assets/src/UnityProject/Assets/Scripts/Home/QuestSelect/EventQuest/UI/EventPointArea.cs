/*
 * Shows an event point icon chosen by event id, with a numeric amount beside it.
 */
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Master;
using Jallalio.UI;

using UniRx;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventPointArea : MonoBehaviour
    {
        [SerializeField]
        private EventPointImage icon;
        [SerializeField]
        private Text txtAmount;

        public void SetIcon(int eventId)
        {
            icon.eventId.Value = eventId;
        }

        public void SetAmount(int amount)
        {
            // The amount is shown without grouping or padding, so 12345 appears as 12345.
            txtAmount.text = amount.ToString();
        }
    }
}
