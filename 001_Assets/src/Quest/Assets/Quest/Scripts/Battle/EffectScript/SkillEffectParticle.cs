/*
 * On trigger, fast-forwards this object's ParticleSystem by the time since trigger and plays it,
 * so a late trigger starts mid-effect.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectParticle : SkillEventTimeTrigger
    {

        protected override void OnTrigger()
        {
            ParticleSystem target = gameObject.GetComponent<ParticleSystem>();
            if (target == null)
            {
                return;
            }

            // The two false arguments leave children out and do not restart, so the simulation
            // advances from the current state.
            target.Simulate(TimeSinceTrigger, false, false);
            target.Play();
        }
    }
}
