/*
 * On trigger, passes itself to the effect's event handler as a cut-in request, when a handler is
 * set.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectSBCutin : SkillEventTimeTrigger
    {
        protected override void OnTrigger()
        {
            //スパイスバーストカットインリクエスト
            if (Effect.EventHandler != null)
            {
                Effect.EventHandler.OnSkillEffectSBCutin(this);
            }
        }
    }
}
