/*
 * On trigger, shows or hides the user's attached objects according to isActive. When isActive is
 * set, TimeSinceActivated reports the time since trigger instead of the base value.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// Actorのアタッチオブジェクトのアクティベーターを切り替えたい時に使用する
    /// ※主に見た目
    /// </summary>
    public class SkillEffectUserActivator : SkillEventTimeTrigger
    {
        [SerializeField
            , Tooltip("アクティブフラグ")]
        bool isActive = true;

        public bool IsActive { get { return isActive; } }

        public override float TimeSinceActivated
        {
            get
            {
                if (isActive)
                {
                    // Example: CurrentTime 3 and TriggerTime 1 give 2.
                    return CurrentTime - TriggerTime;
                }
                return base.TimeSinceActivated;
			}
		}

        protected override void OnTrigger()
        {
            Effect.User.SetActive(isActive);
        }
    }

}
