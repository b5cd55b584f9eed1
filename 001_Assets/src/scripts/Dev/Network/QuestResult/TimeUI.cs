/*
 * Writes an already formatted time string into one text field without changing it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class TimeUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtTime;

        public void SetTime(string time)
        {
            txtTime.text = time;
        }
    }
}
