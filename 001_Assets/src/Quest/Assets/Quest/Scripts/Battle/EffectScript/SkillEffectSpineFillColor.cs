/*
 * Fills Spine meshes with a colour by setting "_FillColor" on every material of the target
 * renderers. The RGB comes from color, and the alpha follows colorChangeAnim over the normalized
 * time since trigger. The renderers are either the configured MeshRenderer, the renderer of one
 * target actor, or the renderers of all actors in the target's battle event. The colour is applied
 * at trigger, on every update, and on disable at time 1, which leaves the curve's final value in
 * place.
 */
using UnityEngine;

namespace Jallalio.Quest
{

    public class SkillEffectSpineFillColor : SkillEventTimeEnable
    {

        enum TargetType
        {
            SelectSpine,//選択している対象
            Target,//指定の対象のSpine
            Targets,//指定の対象のSpine
        }

        [SerializeField
            , Tooltip("対象の種類")]
        TargetType targetType = TargetType.SelectSpine;
        [SerializeField
            , Tooltip("対象\n[targetType]Target(s)の場合必要")]
        SkillEffectTarget target = null;
        [SerializeField
            , Tooltip("対象\n[targetType]SelectSpineの場合必要")]
        MeshRenderer selectSpine = null;

        [SerializeField
            , Tooltip("色変えアニメーション")]
        AnimationCurve colorChangeAnim = new AnimationCurve();

        [SerializeField
            , Tooltip("色")]
        Color color = new Color(0f, 0f, 0f, 0f);

        private MeshRenderer[] GetTarget()
        {
            switch (targetType)
            {
                case TargetType.SelectSpine:
                    return new MeshRenderer[] { selectSpine };
                case TargetType.Target:
                    return new MeshRenderer[] { Effect.GetTargetActor(target).MeshRender };
                case TargetType.Targets:
                    // Uses the battle event behind target, so every actor it hits is tinted; no
                    // actors yields null and a skipped update.
                    Actor[] actors = Effect.GetTargetActors(target.BattleEvent);
                    if (actors == null)
                    {
                        return null;
                    }

                    MeshRenderer[] renderers = new MeshRenderer[actors.Length];
                    for (int i = 0; i < actors.Length; i++)
                    {
                        renderers[i] = actors[i].MeshRender;
                    }
                    return renderers;
            }

            return null;
        }

        void OnUpdate(float time)
        {
            MeshRenderer[] targets = GetTarget();
            if (targets == null)
            {
                return;
            }

            // With EnableTime 0 the alpha is always 1. The infinite or NaN ratio passed from the
            // parameterless OnUpdate is then never used.
            float magn = 1f;
            if (EnableTime > 0f)
            {
                magn = colorChangeAnim.Evaluate(time);
            }

            Color c = color;
            // Only alpha is replaced. Example: a curve value of 0.3 gives color's RGB at alpha
            // 0.3.
            c.a = magn;

            for (int i = 0; i < targets.Length; i++)
            {
                // Renderer.materials returns per-renderer instances, so the fill colour changes
                // only this renderer's materials and not shared ones.
                Material[] materials = targets[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    materials[j].SetColor("_FillColor", c);
                }
            }
        }

        protected override void OnTrigger()
        {
            // Applies the start-of-event colour in the same frame the event fires.
            OnUpdate();
        }

        protected override void OnEventDisable()
        {
            OnUpdate(1f);
        }

        protected override void OnUpdate()
        {
            // Runs on every update call without an IsEventEnable check, with time normalized to 0
            // to 1 over EnableTime.
            OnUpdate(TimeSinceTrigger / EnableTime);
        }

    }
}
