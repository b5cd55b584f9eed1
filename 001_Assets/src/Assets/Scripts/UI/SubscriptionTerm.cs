/*
 * Shows the remaining subscription time in one text field, built from localized words and a count
 * of seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Jallalio.Home.Expedition.UI
{
    public class SubscriptionTerm : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private Text txtValue;

        public void SetDate(int remainSec)
        {
            string name = WordManager.GetWord("subscription_name");
            // title is used as a format string: {0} gets the whole days and {1} a space followed
            // by HH:MM:SS. Example: 90061 seconds gives 1 and " 01:01:01".
            string title = name + WordManager.GetWord("expedition_subscription_term");

            TimeSpan ts = TimeSpan.FromSeconds(remainSec);
            string time = string.Format("{0}:{1}:{2}", ts.Hours.ToString("D2"), ts.Minutes.ToString("D2"), ts.Seconds.ToString("D2"));

            int day = ts.Days;

            txtValue.text = string.Format(title, day, " " + time);
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
