/*
 * On trigger, plays cueName through SoundManager as a sound effect, a voice or background music,
 * depending on soundType. It plays nothing while the effect is muted.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectSound : SkillEventTimeTrigger
    {

        public enum SoundType
        {
            Se,//SE
            Voice,//Voice
            Bgm,//BGM
        }

        [SerializeField]
        SoundType soundType = default(SoundType);

        [SerializeField
            , Tooltip("キュー名")]
        string cueName = string.Empty;

        protected override void OnTrigger()
        {

            if (Effect.IsSoundMute)
            {
                return;
            }

            switch (soundType)
            {
                case SoundType.Se:
                    SoundManager.Instance.PlaySE(cueName);
                    break;
                case SoundType.Voice:
                    SoundManager.Instance.PlayVoice(cueName, true);
                    break;
                case SoundType.Bgm:
                    SoundManager.Instance.PlayBGM(cueName);
                    break;
            }
        }
    }
}
