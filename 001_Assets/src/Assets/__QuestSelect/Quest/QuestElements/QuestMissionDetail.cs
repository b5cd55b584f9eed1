/*
 * Shows a quest's three mission descriptions with their stars. It can show a static state, or
 * reveal newly earned stars one after another after a battle.
 */
using Jallalio.Quest.Result.DTO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestMissionDetail : MonoBehaviour
    {
        [SerializeField] private MissionStars missionStars = default;
        [SerializeField] private Text txtDescription1 = default;
        [SerializeField] private Text txtDescription2 = default;
        [SerializeField] private Text txtDescription3 = default;

        public void SetData(string description1, string description2, string description3, bool star1, bool star2, bool star3)
        {
            txtDescription1.text = description1;
            txtDescription2.text = description2;
            txtDescription3.text = description3;

            missionStars.SetStar(star1, star2, star3);
        }


        /// <summary>
        /// Static view: each star is lit from its mission's IsAlreadySuccess flag.
        /// </summary>
        public void SetData(QuestMissionListDTO list)
        {
            txtDescription1.text = list.QuestMission1.Description;
            txtDescription2.text = list.QuestMission2.Description;
            txtDescription3.text = list.QuestMission3.Description;

            var star1 = list.QuestMission1.IsAlreadySuccess;
            var star2 = list.QuestMission2.IsAlreadySuccess;
            var star3 = list.QuestMission3.IsAlreadySuccess;
            missionStars.SetStar(star1, star2, star3);
        }

        /// <summary>
        /// ミッション内容指定でスターみてんを演出する
        /// </summary>
        /// <returns>演出全体の時間</returns>
        public float SetDataWithEffect(QuestMissionListDTO list, float baseDelayTime)
        {
            // Only missions that succeeded now but not before count as new. Stars that are not new
            // keep whatever state the widgets already had.
            var star1 = list.QuestMission1.IsSuccess && !list.QuestMission1.IsAlreadySuccess;
            var star2 = list.QuestMission2.IsSuccess && !list.QuestMission2.IsAlreadySuccess;
            var star3 = list.QuestMission3.IsSuccess && !list.QuestMission3.IsAlreadySuccess;

            // time grows by one baseDelayTime per new star. It is both the delay of the next
            // reveal and the returned value. Example with baseDelayTime 0.5: if all three stars
            // are new, they show at 0, 0.5 and 1.0, and 1.0 is returned. If stars 1 and 3 are new,
            // they show at 0 and 0.5, and 0.5 is returned, because star 3 adds no delay after
            // itself.
            var time = 0f;

            if(star1)
            {
                missionStars.One.SetFirst();
                time += baseDelayTime;
            }

            if(star2)
            {
                // AddTo ties the timer to this component, so destroying it before the timer fires
                // cancels the reveal.
                Observable.Timer(System.TimeSpan.FromSeconds(time))
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        missionStars.Two.SetFirst();
                    })
                    .AddTo(this);
                time += baseDelayTime;
            }
            
            if(star3)
            {
                Observable.Timer(System.TimeSpan.FromSeconds(time))
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        missionStars.Three.SetFirst();
                    })
                    .AddTo(this);
            }

            return time;
        }
    }
}
