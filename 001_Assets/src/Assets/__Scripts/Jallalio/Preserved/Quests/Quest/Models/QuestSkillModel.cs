/*
 * Holds the runtime state of one quest skill: its master data, its ordered effects, a recast
 * countdown and reactive UI flags. A constructor reads the skill and its effect rows from master
 * data and wraps each row in a SkillEffectModel, optionally with overridden values. During play,
 * UpdateRecastTimer counts down, Usable checks both recast and SP, Recast restarts the countdown
 * and Regenerate clears it. Dispose releases the reactive properties.
 */
using System.Collections.Generic;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Jallalio.Master;
using System.Linq;

namespace Jallalio.Quest.Model
{
    public class QuestSkillModel : System.IDisposable
    {
        public ReactiveProperty<bool> Interactable { get; } = new ReactiveProperty<bool>(); // タップ可能状態
        public ReactiveProperty<bool> IsWait { get; } = new ReactiveProperty<bool>(false); // スキル実行終了待ち状態

        public Jallalio.Master.Skill Skill { get; private set; }
        public SkillCategory Category { get; private set; }

        /// <summary>
        /// Seconds left until the skill can be used again. Zero or below means ready.
        /// </summary>
        public ObscuredFloatReactiveProperty RecastTimer { get; } = new ObscuredFloatReactiveProperty();

        public int SkillId { get { return Skill.skill_id; } }
        public int PerformanceId { get { return Skill.performance_id; } }
        public int UseSp { get { return Skill.sp; } }
        /// <summary>
        /// リキャストタイマーが空かつ現在SPが消費SP以上ならスキル発動可能状態になる
        /// </summary> 
        public bool Usable(float currentSp) { if (RecastTimer.Value > 0) return false; if (currentSp < Skill.sp) return false; return true; }
        public bool IsJallalioBurst { get { return Skill.is_jallalio_burst == 1; } } //スパイスバーストか否かのフラグ

        /// <summary>
        /// Runs from 0 just after Recast to 1 when ready. With recast_time 10 and 4 s left,
        /// InverseLerp gives 6 / 10 = 0.6. Values outside the range are clamped, and a recast_time
        /// of 0 gives 0.
        /// </summary>
        public float NormalizeRecastTimer { get { return Mathf.InverseLerp(0, Skill.recast_time, Skill.recast_time - RecastTimer.Value); } }


        public QuestSkillModel(int skillId, SkillCategory category)
        {
            Skill = Jallalio.Master.Skill.Get(skillId);
            Category = category;    // Aスキル、Bスキル、チェンジスキルの別
            if (Skill == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill{0}が存在しない", skillId));
            }
            var skillEffects = Jallalio.Master.SkillEffect.Gets(skillId);
            if (skillEffects == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill{0}に設定されているskill_effect_idがm_skill_effectに存在しない", skillId));
                // Without effect rows the model keeps an empty effect list.
                return;
            }
            foreach (var e in skillEffects)
            {
                var skillEffect = new SkillEffectModel(e.skill_effect_id, e.skill_no);
                skillEffectModels.Add(skillEffect);
            }
            // Effects are sorted by skill_no, so callers see them in sequence whatever the master
            // row order.
            skillEffectModels = skillEffectModels.OrderBy(effectModel => effectModel.SkillEffect.skill_no).ToList();
        }

        public QuestSkillModel(int skillId, SkillCategory category, int value1, int value2, int value3)
        {
            Skill = Jallalio.Master.Skill.Get(skillId);
            Category = category;
            var skillEffects = Jallalio.Master.SkillEffect.Gets(skillId);
            if (skillEffects == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill{0}に設定されているskill_effect_idがm_skill_effectに存在しない", skillId));
                return;
            }
            foreach (var e in skillEffects)
            {
                // Every effect receives the same three override values.
                var skillEffect = new SkillEffectModel(e.skill_effect_id, e.skill_no, value1, value2, value3);
                skillEffectModels.Add(skillEffect);
            }
            skillEffectModels = skillEffectModels.OrderBy(effectModel => effectModel.SkillEffect.skill_no).ToList();
        }

        public void UpdateRecastTimer(float deltaTime)
        {
            if (RecastTimer.Value <= 0)
            {
                return;
            }
            // The last step can overshoot below zero: 0.01 minus a 0.016 frame gives -0.006, which
            // still counts as ready.
            RecastTimer.Value -= deltaTime;
        }

        public void Recast()
        {
            // Restarts the countdown from the master recast time after the skill is used.
            RecastTimer.Value = Skill.recast_time;
        }

        public void Regenerate()
        {
            RecastTimer.Value = 0f;
        }

        /// <summary>
        /// Field initializers run before constructor bodies, so this list already exists when the
        /// constructors add to it.
        /// </summary>
        private List<SkillEffectModel> skillEffectModels = new List<SkillEffectModel>();
        public IReadOnlyList<SkillEffectModel> SkillEffectModels { get { return skillEffectModels; } }

        public virtual void Dispose()
        {
            RecastTimer.DisposeSafe();
            Interactable.DisposeSafe();
            IsWait.DisposeSafe();
        }

    }

    /// <summary>
    /// Pairs one skill effect row, identified by effect id and skill number, with the EffectModel
    /// built from that row's effect id and type.
    /// </summary>
    public class SkillEffectModel
    {
        public SkillEffectModel(int skillEffectId, int skillNo)
        {
            SkillEffect = Jallalio.Master.SkillEffect.Get(skillEffectId, skillNo);
            if (SkillEffect == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill_effectにskill_effect_id:{0}, skill_no:{1}の組み合わせが存在しない", skillEffectId, skillNo));
            }
            EffectModel = new EffectModel(SkillEffect.effect_id, SkillEffect.effect_type);
        }


        /// <summary>
        /// 引数付きの場合は、これを使用する
        /// </summary>
        public SkillEffectModel(int skillEffectId, int skillNo, int value1, int value2, int value3)
        {
            SkillEffect = Jallalio.Master.SkillEffect.Get(skillEffectId, skillNo);
            if (SkillEffect == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill_effectにskill_effect_id:{0}, skill_no:{1}の組み合わせが存在しない", skillEffectId, skillNo));
            }
            EffectModel = new EffectModel(SkillEffect.effect_id, SkillEffect.effect_type);
            // Applies the three caller values on top of the master values, keyed by the effect's
            // type.
            EffectModel.OverrideValue(EffectModel.EffectType, value1, value2, value3);
        }


        public Jallalio.Master.SkillEffect SkillEffect { get; private set; }
        public int SkillNo { get { return SkillEffect.skill_no; } }

        public EffectModel EffectModel { get; private set; }
    }
}
