/*
 * On trigger, plays the user actor's voice of voiceType with voiceId.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectVoice : SkillEventTimeTrigger
    {
        [SerializeField
            , Tooltip("ボイスのID")]
        int voiceId = 0;

        [SerializeField
            , Tooltip("ボイスの種類")]
        Actor.VoiceType voiceType = Actor.VoiceType.JallalioBurst;

        protected override void OnTrigger()
        {
            Effect.User.PlayVoice(voiceType, voiceId);
        }

    }
}
