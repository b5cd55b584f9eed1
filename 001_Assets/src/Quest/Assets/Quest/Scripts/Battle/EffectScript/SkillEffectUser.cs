/*
 * Moves the user actor's Spine to this object's world position on each enabled update, and once
 * more on disable, so animating this object moves the user.
 */
using UnityEngine;
using UnityEngine.Animations;

namespace Jallalio.Quest
{
    public class SkillEffectUser : SkillEventTimeEnable
    {

        private void UpdatePosition(Vector3 position)
        {
            Effect.User.SetSpineWorldPosition(position);
        }

        protected override void OnEventDisable()
        {
            UpdatePosition(transform.position);
        }

        protected override void OnUpdate()
        {
            if (!IsEventEnable)
            {
                return;
            }
            UpdatePosition(transform.position);
        }
    }
}
