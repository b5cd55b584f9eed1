/*
 * A lazily created singleton that stores the wanted game speed separately from Unity's
 * Time.timeScale. This lets Pause set the clock to zero and Restart put the stored speed back.
 */
using UnityEngine;

namespace Jallalio.Quest.UI {
    public class TimeManager {
        static TimeManager instance = null;
        public static TimeManager Instance {
            get {
                if (instance == null) {
                    instance = new TimeManager();
                }
                return instance;
            }
        }

        float timeScale = 1;
        public float TimeScale {
            get {
                return timeScale;
            }
            set {
                // Setting this while paused takes effect immediately and ends the pause.
                Time.timeScale = timeScale = value;
            }
        }

        public void Pause() {
            Time.timeScale = 0;
        }
        public void Restart() {
            Time.timeScale = timeScale;
        }

        public void Reset() {
            TimeScale = 1;
        }
    }
}
