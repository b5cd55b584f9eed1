/*
 * Holds the timing values for the quest result presentation, which are set in the Unity Inspector,
 * and exposes them as read-only properties. QuestResultView hands this component out through its
 * TimeDefine property. Nothing in this component computes or changes a value, so all pacing
 * decisions belong to the code that reads these properties.
 */
using UnityEngine;

namespace Jallalio.Quest.Result
{
    public class QuestResultTimeDefine : MonoBehaviour
    {
        [SerializeField]
        private float inteval_from_open_to_showfirst;

        /// <summary>
        /// Fields with no initializer serialize as 0 until a value is entered in the Inspector.
        /// </summary>
        [SerializeField]
        private float interval_after_showfirst;

        [SerializeField]
        private float interval_after_unitexp;

        [SerializeField]
        private float interval_after_friendly;

        [SerializeField]
        private float interval_after_userexp;

        [SerializeField]
        private float interval_after_friendpoint;

        [SerializeField]
        private float interval_after_hidefirst;

        [SerializeField]
        private float interval_after_showsecond;

        [SerializeField]
        private float interval_after_rank;
        
        [SerializeField]
        private float interval_after_questmission;
        
        [SerializeField]
        private float interval_after_droplist;
        
        /// <summary>
        /// These initializers only seed a newly added component. A value already saved in a scene
        /// or prefab takes precedence over them.
        /// </summary>
        [SerializeField]
        private float interval_droplist_icon_show = 0.2f;
        
        [SerializeField]
        private float interval_questmission_star = 0.3f;

        /// <summary>
        /// The plain count-up and the count-up that also drives a gauge keep separate base
        /// durations, so each can be tuned on its own.
        /// </summary>
        [SerializeField]
        private float base_duration_value_countup = 0.01f;

        [SerializeField]
        private float base_duration_value_countup_with_gauge = 0.01f;

        /// <summary>
        /// This field is exposed as MaxDuration, not under a name that matches the field.
        /// </summary>
        [SerializeField]
        private float max_duration_countup = 3.0f;

        /// <summary>
        /// The accessors are getters only, so callers can read the tuned values but cannot change
        /// them at runtime.
        /// </summary>
        public float IntervalAfterShowFirst => interval_after_showfirst;
        public float IntervalAfterUnitExp => interval_after_unitexp;
        public float IntervalAfterFriendly => interval_after_friendly;
        public float IntervalAfterUserExp => interval_after_userexp;
        public float IntervalAfterFriendPoint => interval_after_friendpoint;
        public float IntervalAfterHideFirst => interval_after_hidefirst;
        public float IntervalAfterShowSecond => interval_after_showsecond;
        public float IntervalAfterRank => interval_after_rank;
        public float IntervalAfterQuestMission => interval_after_questmission;
        public float IntervalAfterDropList => interval_after_droplist;
        public float IntervalDropListIconShow => interval_droplist_icon_show;
        public float IntervalQuestMissionStar => interval_questmission_star;
        public float BaseDurationCountup => base_duration_value_countup;
        public float BaseDurationCountupWithGauge => base_duration_value_countup_with_gauge;
        public float MaxDuration => max_duration_countup;
    }
}
