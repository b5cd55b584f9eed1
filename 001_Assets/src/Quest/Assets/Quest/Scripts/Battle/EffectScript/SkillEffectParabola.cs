/*
 * Flies this object along an arc while enabled. X and Y move linearly from the parent's position
 * to an end point over EnableTime. A curve scaled by height is added on Y. The start and end are
 * recomputed every update, so the arc follows a moving parent or end target.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectParabola : SkillEventTimeEnable
    {
        [SerializeField
            , Tooltip("対象\n[endTargetType]がTargetActor(s)の場合必要")]
        SkillEffectTarget endTarget = null;

        [SerializeField
            , Tooltip("放物線の高さ")]
        float height = 1f;

        [SerializeField
            , Tooltip("放物線のアニメーションカーブ")]
        AnimationCurve palabolaCurve = new AnimationCurve(
            new Keyframe(0f, 0f),
            new Keyframe(0.5f, 1f),
            new Keyframe(1f, 0f)
        );



        [SerializeField
            , Tooltip("終了地点対象の種類")]
        SkillEffect.TargetType endTargetType = SkillEffect.TargetType.TargetBattleField;

        [SerializeField
            , Tooltip("終了地点のOffset")]
        Vector3 offset = Vector3.zero;

        protected override void OnUpdate()
        {

            if (!IsEventEnable)
            {
                return;
            }

            //スタート地点を取得
            Vector3 start = transform.parent.position;

            //終了地点
            Vector3 end = Effect.GetPosition(endTargetType, endTarget, null) + offset;

            //移動量
            float dx = end.x - start.x;
            float dY = end.y - start.y;

            // Example: dx 4, EnableTime 2, TimeSinceEventStarted 1 gives moveX 2, halfway across.
            float moveX = dx / EnableTime * TimeSinceEventStarted;
            float moveY = dY / EnableTime * TimeSinceEventStarted;

            // With the default curve, normalized time 0.5 evaluates to 1, so the arc peaks at
            // height above the straight line and returns to it at both ends.
            float plusY = palabolaCurve.Evaluate(TimeSinceEventStarted / EnableTime) * height;//放物線の高さ

            // The two-argument Vector3 has z 0, so z stays at the parent's z.
            transform.position = start + new Vector3(moveX, moveY + plusY);

        }
    }
}
