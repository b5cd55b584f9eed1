/*
 * Base for effects that fire once at a moment. TriggerTime is this object's own offset, plus the
 * TriggerTime of triggerEvent when one is linked. Chained effects therefore fire relative to each
 * other. The base class calls OnEventEnable, which runs OnTrigger, and ForceTrigger runs it
 * directly regardless of time. For a plain trigger the event's end equals its start.
 */
using UnityEngine;

namespace Jallalio.Quest
{

    /// <summary>
    /// 処理を実行するスクリプトのベースクラス
    /// </summary>
    public abstract class SkillEventTimeTrigger : SkillEffectEventBase
    {

        [SerializeField
            , Tooltip("他のSkillEventTimeTriggerとTriggerTimeを同期させる")]
        SkillEventTimeTrigger triggerEvent = null;

        [SerializeField
            , Tooltip("イベント発火時間")]
        float triggerTime = 0;

        protected
         abstract
         void OnTrigger();


        /// <summary>
        /// イベント発火時間
        /// </summary>
		public float TriggerTime
        {
            get
            {
                if (triggerEvent != null)
                {
                    // Example: a linked event firing at 1.5 plus an own offset of 0.5 fires at 2;
                    // links are followed recursively.
                    return triggerEvent.TriggerTime + triggerTime;
                }
                return triggerTime;
            }
        }

        public override float EventStartTime
        {
            get { return TriggerTime; }
            // Clamped to 0 and above, and to no later than the event's end. Example: a span with
            // trigger 1 and enable time 2 ends at 3, so setting the start to 4 stores 3.
            set
            {
                triggerTime = value;
                if (triggerTime < 0f)
                {
                    triggerTime = 0f;
                }
                else if (triggerTime > EventEndTime)
                {
                    triggerTime = EventEndTime;
                }
            }
        }

        public override float EventEndTime
        {
            get { return TriggerTime; }
            // Writes are ignored, because the end is always the trigger time.
            set { }
        }

		public virtual float TimeSinceTrigger
        {
            // Virtual, so subclasses can measure from another point; by default it is the time
            // since the event started.
            get { return TimeSinceEventStarted; }
        }

        protected override void OnEventEnable()
        {
            OnTrigger();
        }

        /// <summary>
        /// 時間に関係なく、OnTriggerを即座に実行します
        /// 時間切れによって、スクリプトを抜けないような演出がまかり通ったときの対処用
        /// </summary>
        public void ForceTrigger()
        {
            OnTrigger();
        }
    }
}
