/*
 * Drives a row of star slots; each slot is a group of on, off and first-time objects toggled
 * together.
 */
using UnityEngine;

namespace Jallalio.Home.QuestSelect.UI
{
    public class MissionStars : MonoBehaviour
    {
        [System.Serializable]
        public class MissionStar
        {
            [SerializeField] public GameObject onFirst = default;
            [SerializeField] public GameObject on = default;
            [SerializeField] public GameObject off = default;

            /// <summary>
            /// Shows exactly one of on and off; onFirst keeps its current state.
            /// </summary>
            public void Set(bool isOn)
            {
                on.SetActive(isOn);
                off.SetActive(!isOn);
            }

            /// <summary>
            /// Marks a newly earned star by showing only the first-time object. The
            /// null-conditional calls skip slots left unassigned.
            /// </summary>
            public void SetFirst()
            {
                onFirst?.SetActive(true);

                on?.SetActive(false);

                off?.SetActive(false);
            }
        }

        [SerializeField] private MissionStar[] stars = default;

        /// <summary>
        /// Needs at least three entries in stars.
        /// </summary>
        public void SetStar(bool one, bool two, bool three)
        {
            stars[0].Set(one);
            stars[1].Set(two);
            stars[2].Set(three);
        }

        public void SetStar(bool[] _stars)
        {
            stars.ForEachWithIncr((i, star) =>
            {
                star.Set(_stars[i]);
            });
        }

        public MissionStar One => stars[0];
        public MissionStar Two => stars[1];
        public MissionStar Three => stars[2];
    }
}
