/*
 * Moves this object in a straight line from where it stood at trigger time toward a target point,
 * which is Effect.GetPosition for the configured target type, target and bone, plus offset.
 * OnTrigger captures the start position and the vector to the target. Each enabled update then
 * moves the object in proportion to the time since trigger. It reaches the target exactly when
 * that time equals moveTime. On disable it is placed for a time of EnableTime.
 */
using UnityEngine;

namespace Jallalio.Quest
{

    /// <summary>
    /// 移動させるGameObjectのBaseScirpt
    /// </summary>
    public class SkillEffectMoveObject : SkillEventTimeEnable
    {
        [SerializeField
            , Tooltip("対象の種類")]
        SkillEffect.TargetType targetType = default(SkillEffect.TargetType);

        [SerializeField
            , Tooltip("対象\n[targetType]がTargetActor(s)の場合必要")]
        SkillEffectTarget target = null;
        [SerializeField
            , Tooltip("スパインのボーン指定がある場合")]
        string targetBone = string.Empty;

        [SerializeField
            , Tooltip("offset")]
        Vector3 offset = Vector3.zero;

        [SerializeField
            , Tooltip("対象地点への到達時間")]
        float moveTime = 0.5f;
        /// <summary>
        /// Both are set only in OnTrigger, so the movement path is fixed once the event fires.
        /// </summary>
        Vector3 moveValue = Vector3.zero;
        Vector3 startPos = Vector3.zero;

        /// <summary>
        /// ターゲット位置を取得
        /// </summary>
        /// <returns></returns>
		public Vector3 GetTargetPosition()
        {
            Vector3 pos = Effect.GetPosition(targetType, target, targetBone) + new Vector3(offset.x, offset.y, offset.z);

            return pos;
        }

        protected override void OnUpdate()
        {
            if (!IsEventEnable)
            {
                return;
            }
            UpdatePosition(TimeSinceTrigger);
        }

        protected override void OnEventDisable()
        {
            UpdatePosition(EnableTime);
        }

        void UpdatePosition(float time)
        {
            // Example: startPos (0,0,0), moveValue (2,0,0), moveTime 0.5, time 0.25 gives (1,0,0);
            // time is not clamped, so a time past moveTime carries the object beyond the target.
            transform.position = startPos + moveValue * (1f / moveTime) * time;
        }

        protected override void OnTrigger()
        {
            startPos = transform.position;
            // Read after startPos is stored, so the vector runs from the trigger-time position to
            // the target.
            moveValue = GetTargetPosition() - startPos;
        }
    }
}
