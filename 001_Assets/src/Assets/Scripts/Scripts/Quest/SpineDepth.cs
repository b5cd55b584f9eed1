/*
 * Keeps an object's world z equal to its world y plus an offset, updated every frame while
 * IsUpdate is true. The offset starts at the skill value of -0.01; front is 0 and back is 0.01.
 * With y = 2, a back-offset object gets z = 2.01 and a front one z = 2.
 */
using Spine.Unity;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public class SpineDepth : MonoBehaviour
    {
        /// <summary> スキル時表面直前に出るのをフロント以下 </summary>
        private const float SKILL_OFFSET = -0.01f;
        private const float FRONT_OFFSET = 0;

        /// <summary> 裏面に回る際の2つ目をフロントの後に </summary>
        private const float BACK_OFFSET = 0.01f;

        /// <summary> 今のオフセット </summary>
        private float offset = SKILL_OFFSET;

        /// <summary> 更新フラグ </summary>
        public bool IsUpdate { get; set; } = true;

        /// <summary>
        /// 現在のオフセット
        /// </summary>
        public float CurrentOffset => offset;

        public void SetFrontOffset()
        {
            offset = FRONT_OFFSET;
        }

        public void SetBackOffset()
        {
            offset = BACK_OFFSET;
        }

        public void SetSkillOffset()
        {
            offset = SKILL_OFFSET;
        }

        public void SetOffset(float value)
        {
            offset = value;
        }

        /// <summary>
        /// Gives the same result as SetFrontOffset.
        /// </summary>
        public void ResetOffset()
        {
            offset = FRONT_OFFSET;
        }

        private void Update()
        {
            if (!IsUpdate)
                return;
            
            var pos = transform.position;
            pos.z = transform.position.y + offset;
            transform.position = pos;
        }
    }
}
