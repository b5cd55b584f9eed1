/*
 * Base for effects that run over a span rather than at one moment. The span runs from TriggerTime
 * for enableTime, which is kept at 0 or above, and EventEndTime is derived from it.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// 処理を持続させるスクリプトのベースクラス
    /// </summary>
    public abstract class SkillEventTimeEnable : SkillEventTimeTrigger
    {

        [SerializeField
            , Tooltip("有効時間\nTriggetTimeからの時間")]
        float enableTime = 0;

        public float EnableTime
        {
            get { return enableTime; }
        }

        public override float EventEndTime
        {
            get
            {
                return TriggerTime + EnableTime;
            }
            set
            {
                // Example: TriggerTime 2, setting the end to 5 gives enableTime 3; setting it to 1
                // gives -1, which is clamped to 0.
                enableTime = value - TriggerTime;
                if (enableTime < 0)
                {
                    enableTime = 0;
                }
            }
        }

        /// <summary>
        /// Empty, so span effects need only override the hooks they use.
        /// </summary>
        protected override void OnTrigger()
        {

        }

    }
}
