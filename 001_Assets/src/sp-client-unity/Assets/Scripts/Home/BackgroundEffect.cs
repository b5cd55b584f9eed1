/*
 * Exposes the most recently awoken instance as a static singleton that starts hidden and is then
 * shown or hidden by background loads.
 */
using UnityEngine;

namespace Jallalio.Home
{
    public class BackgroundEffect : MonoBehaviour
    {
        public static BackgroundEffect Instance { get; private set; }

		public void Awake()
        {
            Instance = this;

            SetActive(false);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
