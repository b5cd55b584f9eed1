/*
 * Moves this object from its trigger-time position to a target point along an animation curve over
 * EnableTime. OnTrigger stores the start and the target. Each enabled update maps CurrentTime to a
 * normalized time, evaluates the curve, and interpolates between the two points. ToPosition then
 * keeps the current X or Y when that axis is switched off. With EnableTime 0 the object jumps to
 * the target at trigger, and both update and disable do nothing.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectMovePosition : SkillEventTimeEnable
    {

        [SerializeField
            , Tooltip("対象の種類")]
        SkillEffect.TargetType targetType = default(SkillEffect.TargetType);

        [SerializeField
            , Tooltip("対象\n[targetType]がTargetActor(s)の場合必要")]
        SkillEffectTarget target = null;

        [SerializeField
            , Tooltip("移動のアニメーションカーブ")]
        AnimationCurve animationCurve = null;

        [SerializeField
            , Tooltip("オフセット")]
        Vector3 offset = Vector3.zero;

        [SerializeField
            , Tooltip("スパインのボーン指定がある場合")]
        string targetBone = string.Empty;

        [SerializeField
            , Tooltip("X座標を移動させるか？")]
        bool isX = true;
        [SerializeField
            , Tooltip("Y座標を移動させるか？")]
        bool isY = true;

        Vector3 targetPos = Vector3.zero;
        Vector3 startPos = Vector3.zero;

        public bool IsX { get { return isX; } }
        public bool IsY { get { return isY; } }

        /// <summary>
        /// 移動する座標を取得
        /// </summary>
        /// <returns></returns>
		public Vector3 GetPosition()
        {
            Vector3 pos = Effect.GetPosition(targetType, target, targetBone) + new Vector3(offset.x, offset.y, offset.z);

            return pos;
        }

        /// <summary>
        /// 移動する座標を取得
        /// </summary>
        /// <returns></returns>
		public Vector3 GetPosition(float time)
        {
            // Example: TriggerTime 1, EnableTime 2, time 2 gives 0.5; time 5 gives 1 through the
            // Min. Only the upper end is clamped.
            float evaluateTime = Mathf.Min(1f, (time - TriggerTime) / EnableTime);
            float pos = animationCurve.Evaluate(evaluateTime);
            // The curve value scales the start-to-target vector, so values above 1 or below 0
            // overshoot past either end.
            Vector3 trgtPos = startPos + (targetPos - startPos) * pos;

            return ToPosition(trgtPos);
        }

        Vector3 ToPosition(Vector3 pos)
        {

            // Disabled axes take the object's current coordinate, so that axis stays where it is.
            // Z always comes from the interpolated point.
            if (!IsX)
            {
                pos.x = transform.position.x;
            }
            if (!IsY)
            {
                pos.y = transform.position.y;
            }

            return pos;
        }

        protected override void OnUpdate()
        {

            // Skipping when EnableTime is 0 avoids dividing by zero in GetPosition; the jump was
            // already done in OnTrigger.
            if (!IsEventEnable || EnableTime == 0f)
            {
                return;
            }

            transform.position = GetPosition(CurrentTime);
        }

        protected override void OnEventDisable()
        {
            if (EnableTime == 0f)
            {
                return;
            }

            // EventEndTime is TriggerTime plus EnableTime, so the normalized time is 1 and the
            // object lands on the curve's final value.
            transform.position = GetPosition(EventEndTime);
        }

        protected override void OnTrigger()
        {
            startPos = transform.position;
            // startPos is stored first because targetPos and the movement are measured from it.
            targetPos = GetPosition();

            if (EnableTime == 0f)
            {
                //即座に動かす
                transform.position = ToPosition(targetPos);
            }

        }
    }
}
