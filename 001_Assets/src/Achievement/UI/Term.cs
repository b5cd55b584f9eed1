/*
 * Displays a remaining time, given in seconds, either as whole days or as hours and minutes.
 */
using System;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Achievement.UI {
    public class Term : MonoBehaviour {
        [SerializeField]
        GameObject root;

        [SerializeField]
        Text txtValue;

        public void SetActive (bool active) {
            root.SetActive (active);
        }

        /// <summary>
        /// At one day or more only the floored days show, e.g. 90000 seconds gives 1 plus the day
        /// suffix. Below that it shows hours:minutes, e.g. 5400 gives 01:30, and the seconds are
        /// dropped.
        /// </summary>
        public void SetTerm (int second) {
            TimeSpan timeSpan = TimeSpan.FromSeconds (second);
            string text = string.Empty;

            if (timeSpan.TotalDays >= 1) {
                int days = (int) Math.Floor(timeSpan.TotalDays);
                text = $"{days.ToString()}日";
            } else {
                text = $"{timeSpan.Hours.ToString("D2")}:{timeSpan.Minutes.ToString("D2")}";
            }


            txtValue.text = text;
        }
    }
}
