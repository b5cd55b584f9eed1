/*
 * Turns a quest skill's effect rows into status effects, picks their targets and attaches the
 * successful ones to the targets' buddies. CreateSkill and CreateCounter walk the skill's effect
 * models in order. Each model gets its targets, CreateEffect rolls hit and critical per target and
 * builds one StatusEffect subclass per target, and an optional earlier effect can then gate the
 * result. ApplyStatusEffect registers whatever is left. Results are keyed by SkillNo, so an effect
 * can only copy targets from, or depend on, a SkillNo handled earlier in the loop. Target picking
 * reads the shared ActorManager.Instance lists and UnityEngine.Random, so repeated calls can give
 * different targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;
using Jallalio.Quest;
using Jallalio.Quest.Model;
using Jallalio.Master;
using System.Collections;
using Jallalio;
using DG.Tweening;


namespace Jallalio.Quest
{
        /// <summary>
        /// Stateless holder of static helpers; every method works only on its arguments and the
        /// ActorManager singleton.
        /// </summary>
        public class StatusEffectCreator
    {
        /// <summary>スキル効果のターゲット対象</summary>
        public enum Target
        {
            User = 1, // 自分
            Ally = 2, // フレンド
            Enemy = 3, // 敵対
            All = 4, // すべて
        }

        /// <summary>
        /// Optional filter applied after the side is chosen by Target and compared with
        /// target_add_value; any value not listed here, such as 0, falls to the default branch and
        /// keeps the list unfiltered.
        /// </summary>
        public enum TargetAdd
        {
            Character = 1, // キャラID
            Style = 2, // キャラのスタイル
            Weapon = 3, // 装備の武器種別ID
        }

        /// <summary>スキル効果のターゲットのタイプ</summary>
        public enum TargetType
        {
            Multiple = 1, // 複数ランダム選択（カードの順で）
            RandomMultiple = 2, // 完全ランダムに複数選択
            Row = 3, // 行の選択
            Column = 4, // 列の選択
            All = 5, // すべて
            DeadMultiple = 6, // 戦闘不能を複数選択
            DeadAll = 7, // 戦闘不能をすべて選択
            LowHp = 8, // 味方に向けて、最も現在のHPが少ないキャラを選択する
            HighHp = 9, // 味方に向けて、最も現在のHPが多いキャラを選択する
            LowSp = 10, // 味方に向けて、最も現在のSPが少ないキャラを選択する
            HighSp = 11, // 味方に向けて、最も現在のSPが多いキャラを選択する
            LowReducedHp = 12, // 味方に向けて、最も最大HPに足りてないHPが少ないキャラを選択する
            HighReducedHp = 13, // 味方に向けて、最も最大HPに足りてないHPが多いキャラを選択する
            LowReducedSp = 14, // 味方に向けて、最も最大SPに足りてないSPが少ないキャラを選択する
            HighReducedSp = 15, // 味方に向けて、最も最大SPに足りてないSPが多いキャラを選択する
        }

        /// <summary>
        /// Read from target_type_value when target_type is Row or Column, where it means which line
        /// to take instead of a count; Front takes the smallest index and Back the largest.
        /// </summary>
        public enum TargetMatrixType
        {
            Style = 1,
            Front = 2, // 前列
            Back = 3, // 後列
            Random = 4, // ランダム
        }

        /// <summary>
        /// カウンターのステータス効果を作成する.
        /// </summary>
        public static Dictionary<int, List<StatusEffect>> CreateCounter(QuestSkillModel skill, Actor user, Actor target)
        {
            // Keyed by SkillNo; Dictionary.Add throws if two effect models share a SkillNo.
            var statusEffectDictionary = new Dictionary<int, List<StatusEffect>>();
            // A null skill yields an empty dictionary instead of throwing, so callers can always
            // iterate the result.
            if (skill == null)
            {
                Debug.LogError("所持してないスキルを発動しようとした.");
                return statusEffectDictionary;
            }
            // スキルのエフェクトモデル分回す.
            foreach (var skillEffectModel in skill.SkillEffectModels)
            {
                var effect = skillEffectModel.SkillEffect;
                // A counter aims every effect at the one given target, ignores
                // target_copy_skill_no and always builds effects with isApplyEnable false.
                var targets = new List<Actor>() { target };
                var statusEffects = StatusEffectCreator.CreateEffect(skill.Skill, skillEffectModel.EffectModel, user, targets, skill.Category, false);
                var needSkillNo = effect.need_skill_no;
                // need_skill_no 0 means the effect has no gate; any other value must be a SkillNo
                // already handled in this loop.
                if (needSkillNo != 0)
                {
                    if (statusEffectDictionary.ContainsKey(needSkillNo))
                    {
                        var need = statusEffectDictionary[needSkillNo];
                        // The gate is pooled over all targets of the earlier effect: if 1 of its 3
                        // entries hit, every new effect is overridden to success. When none hit,
                        // the new effects get Override(false, ...) and are not set to null as in
                        // CreateSkill.
                        var isSuccess = need.Any(e => e.IsSuccess);
                        var isCritical = need.Any(e => e.IsCritical);
                        statusEffects.ForEach(e => e.Override(isSuccess, isCritical));
                    }
                    else
                    {
                        // An unknown or not-yet-handled SkillNo is only logged, and the new
                        // effects keep their own rolls.
                        Debug.LogError($"skill_effect_id:{effect.skill_effect_id}に設定されているneed_skill_no:{needSkillNo}が正しくありません.");
                    }
                }
                // Applied before storing, so a later effect that reads this entry sees the success
                // values it was applied with.
                ApplyStatusEffect(statusEffects, skill.Category);
                statusEffectDictionary.Add(skillEffectModel.SkillNo, statusEffects);
            }
            return statusEffectDictionary;

        }
        /// <summary>
        /// スキルのステータス効果を作成する.
        /// </summary>
        public static Dictionary<int, List<StatusEffect>> CreateSkill(QuestSkillModel skill, Actor user, bool isApplyEnable)
        {
            // Same keying and duplicate rule as in CreateCounter; entries may hold nulls where an
            // effect was removed by its gate.
            var statusEffectDictionary = new Dictionary<int, List<StatusEffect>>();
            if (skill == null)
            {
                Debug.LogError("所持してないスキルを発動しようとした.");
                return statusEffectDictionary;
            }
            // スキルのエフェクトモデル分回す.
            foreach (var skillEffectModel in skill.SkillEffectModels)
            {
                var effect = skillEffectModel.SkillEffect;
                // Targets come from one of three places: a copy of an earlier effect's targets, a
                // fallback after a bad copy reference, or normal selection.
                var targets = default(IEnumerable<Actor>);
                // コピーするスキルNo
                var copySkillNo = effect.target_copy_skill_no;
                var isOverrideTarget = false;
                // A copy reuses the Target of each StatusEffect stored for that SkillNo, in the
                // same order and whether or not it hit. That lets the gate below pair effects
                // target by target.
                if (copySkillNo != 0)
                {
                    if (statusEffectDictionary.ContainsKey(copySkillNo))
                    {
                        targets = statusEffectDictionary[copySkillNo].Select(e => e.Target).ToList();
                        isOverrideTarget = true;
                    }
                    else
                    {
                        // A bad reference is logged and the effect falls back to its own target
                        // rules, so the per-target pairing below is not used.
                        Debug.LogError($"skill_effect_id:{effect.skill_effect_id}に設定されているtarget_copy_skill_no:{copySkillNo}が正しくありません.");
                        targets = GetSkillTargets(user, skillEffectModel);
                    }
                }
                else
                {
                    targets = GetSkillTargets(user, skillEffectModel);
                }
                var statusEffects = StatusEffectCreator.CreateEffect(skill.Skill, skillEffectModel.EffectModel, user, targets, skill.Category, isApplyEnable);
                var needSkillNo = effect.need_skill_no;
                if (needSkillNo != 0)
                {
                    // 参照するスキル
                    if (statusEffectDictionary.ContainsKey(needSkillNo))
                    {
                        var need = statusEffectDictionary[needSkillNo];
                        // Per-target pairing. Each earlier entry is matched to the first new
                        // effect with the same Target; a hit passes on that target's own success
                        // and critical, and a miss removes the new effect. For example, earlier
                        // targets A (hit) and B (miss) leave A's new effect overridden and B's set
                        // to null.
                        if (isOverrideTarget)
                        {
                            for (var n = 0; n < need.Count; n++)
                            {
                                for (var s = 0; s < statusEffects.Count; s++)
                                {
                                    // Skips slots already removed by an earlier pairing or left
                                    // null by CreateEffect for an unknown effect type.
                                    if (statusEffects[s] == null) continue;
                                    if (statusEffects[s].Target != need[n].Target) continue;
                                    if (need[n].IsSuccess)
                                    {
                                        statusEffects[s].Override(need[n].IsSuccess, need[n].IsCritical);
                                    }
                                    else
                                    {
                                        statusEffects[s] = null;
                                    }
                                    // Only the first new effect for that target is paired; a
                                    // second one for the same target keeps its own roll.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Pooled gate, used when targets were not copied. If any earlier
                            // target was hit, every new effect is forced to success; if every one
                            // missed, every new effect is removed. For example, 2 earlier misses
                            // turn the whole list into nulls.
                            var isSuccess = need.Any(e => e.IsSuccess);
                            var isCritical = need.Any(e => e.IsCritical);
                            for (var s = 0; s < statusEffects.Count; s++)
                            {
                                if (isSuccess)
                                {
                                    statusEffects[s].Override(isSuccess, isCritical);
                                }
                                else
                                {
                                    statusEffects[s] = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError($"skill_effect_id:{effect.skill_effect_id}に設定されているneed_skill_no:{needSkillNo}が正しくありません.");
                    }
                }
                // Runs after gating, so removed (null) entries are never attached to a buddy.
                ApplyStatusEffect(statusEffects, skill.Category);
                // The stored list, nulls included, becomes the reference for later effects that
                // copy targets or depend on this SkillNo.
                statusEffectDictionary.Add(skillEffectModel.SkillNo, statusEffects);
            }
            return statusEffectDictionary;
        }

        /// <summary>
        /// Variant with no master skill: is_always_hit cannot apply, so every target gets a normal
        /// hit roll, and isApplyEnable defaults to true.
        /// </summary>
        public static List<StatusEffect> CreateEffect(EffectModel effect, Actor user, IEnumerable<Actor> targets, SkillCategory skillCategory, bool isApplyEnable = true)
        {
            return StatusEffectCreator.CreateEffect(null, effect, user, targets, skillCategory, isApplyEnable);
        }

        /// <summary>
        /// Returns one entry per target in target order, so callers can pair entries with targets
        /// by index. For 3 targets the list always has 3 entries, some of which may be null.
        /// </summary>
        public static List<StatusEffect> CreateEffect(Jallalio.Master.Skill skill, EffectModel effect, Actor user, IEnumerable<Actor> targets, SkillCategory skillCategory, bool isApplyEnable)
        {
            var statusEffects = new List<StatusEffect>();

            // A null effect gives an empty list, which later gating and ApplyStatusEffect treat as
            // no targets.
            if (effect == null)
            {
                Debug.LogError("存在しないスキル効果を発動しようとした");
                return statusEffects;
            }

            // Only the master flag value 1 bypasses the hit roll; a null skill counts as not
            // always-hit.
            var isAlwaysHit = skill != null && skill.is_always_hit == 1;

            foreach (var target in targets)
            {
                // Hit and critical are rolled separately for each target, and critical is rolled
                // even when the hit fails.
                var isSuccess = CheckSuccess(effect, user, target, isAlwaysHit);
                var isCritical = CheckCritical(user);
                StatusEffect statusEffect = null;
                switch (effect.EffectType)
                {
                    case EffectType.Damage:
                        statusEffect = new StatusEffectDamage(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.HpRecover:
                        statusEffect = new StatusEffectHpRecover(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.HpReduce:
                        statusEffect = new StatusEffectHpReduce(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.SpRecover:
                        statusEffect = new StatusEffectSpRecover(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.SpReduce:
                        statusEffect = new StatusEffectSpReduce(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.Resurrection:
                        statusEffect = new StatusEffectResurrection(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.StatusAilment:
                        // Poison gets its own class; every other ailment type shares
                        // StatusEffectAilment.
                        if (effect.Type == (int)StatusAilmentType.Poison)
                        {
                            statusEffect = new StatusEffectPoison(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        }
                        else
                        {
                            statusEffect = new StatusEffectAilment(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        }
                        break;
                    case EffectType.StatusAilmentRecover:
                        statusEffect = new StatusEffectAilmentRecover(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.Buff:
                        statusEffect = new StatusEffectBuff(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.BuffRecover:
                        statusEffect = new StatusEffectBuffRecover(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.Debuff:
                        statusEffect = new StatusEffectDebuff(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    case EffectType.DebuffRecover:
                        statusEffect = new StatusEffectDebuffRecover(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, skillCategory);
                        break;
                    // Unknown types are logged and leave statusEffect null, which is still added
                    // so the list stays aligned with the targets.
                    default:
                        Debug.LogError("実装されていない効果です.");
                        break;
                }
                statusEffects.Add(statusEffect);
            }
            return statusEffects;
        }

        /// <summary>
        /// Attaches each successful effect to its target's buddy and arranges its later removal;
        /// null or failed entries are skipped.
        /// </summary>
        public static void ApplyStatusEffect(List<StatusEffect> statusEffects, SkillCategory skillCategory)
        {
            if (statusEffects == null) return;
            foreach (var statusEffect in statusEffects)
            {
                if (statusEffect == null) continue;
                if (!statusEffect.IsSuccess) continue;
                // The buddy is captured when the effect is attached, so the finish handler queues
                // removal on that same buddy.
                var target = statusEffect.Target.Buddy;
                // On finish the effect is queued in RemoveStatusEffects rather than taken out of
                // StatusEffects here; the subscription is disposed through the effect's
                // OnFinishDisposable.
                statusEffect.OnFinish.Subscribe(_ => target.RemoveStatusEffects.Add(statusEffect))
                    .AddTo(statusEffect.OnFinishDisposable);
                target.StatusEffects.Add(statusEffect);
                // Only ailments caused by a gimmick skill are reported to ScoreEvent, with
                // Effect.Type cast to the ailment type.
                if (skillCategory == SkillCategory.GimmickSkill && statusEffect.EffectType == EffectType.StatusAilment)
                {
                    ScoreEvent.Instance.SetStatusAilmentByGimmick((StatusAilmentType)statusEffect.Effect.Type);
                }
            }
        }

        /// <summary>
        /// Starts from SuccessPer and adjusts it by effect type. For Damage, a user in darkness
        /// halves it, so 80 becomes 40. For StatusAilment, the user's give value is added and the
        /// target's resist value is subtracted, so 60 + 10 - 30 = 40. Other types use SuccessPer
        /// unchanged, and the effect hits when GetRandom() is below the result.
        /// </summary>
        private static bool CheckSuccess(EffectModel effect, Actor user, Actor target, bool isAlwaysHit)
        {
            if (isAlwaysHit) return true;

            // 計算式
            // スキル成功率 + 使用者状態異常増減値(値は属性間ではなく個別) - 対象者状態異常耐性増減値(値は属性間ではなく個別)

            var percentage = (float)effect.SuccessPer;

            // 使用者が暗闇の時は攻撃失敗する確率が上がる
            if (effect.EffectType == EffectType.Damage && user != null)
            {
                var buddy = user.Buddy;
                if (buddy.StatusAilment[StatusAilmentUtility.GetIndex(StatusAilmentType.Darkness)].Value)
                {
                    percentage *= 0.5f;
                }
            }
            // The user adjustment is skipped for a null user, but the target's resist is always
            // read, so target must not be null here.
            if (effect.EffectType == EffectType.StatusAilment)
            {
                if (user != null)
                {
                    var buddy = user.Buddy;
                    percentage += buddy.GetValueGiveStatusAilment(effect.Type);
                }
                var buddy2 = target.Buddy;
                percentage -= buddy2.GetValueResistStatusAilment(effect.Type);
            }
            return StatusEffectUtility.GetRandom() < percentage;
        }

        /// <summary>
        /// A null user never scores a critical; otherwise the roll is compared with the user's
        /// CriticalPer parameter in the same way as the hit roll.
        /// </summary>
        private static bool CheckCritical(Actor user)
        {
            if (user == null) return false;
            var buddy = user.Buddy;
            return StatusEffectUtility.GetRandom() < buddy.GetParamenter(ParameterType.CriticalPer);
        }

        /// <summary>
        /// Selection runs in three stages: choose a side by target, filter by target_add, then pick
        /// by target_type. Sides are relative to the user, and a null user counts as the ally side.
        /// </summary>
        private static List<Actor> GetSkillTargets(Actor user, SkillEffectModel skillEffectModel)
        {
            var isUserAlly = user == null || !user.IsEnemy;
            var myActors = isUserAlly ? ActorManager.Instance.MyActors : ActorManager.Instance.EnemyActors;
            var enemyActors = isUserAlly ? ActorManager.Instance.EnemyActors : ActorManager.Instance.MyActors;
            // The selected actor is always read from EnemyActors, whichever side the user is on.
            var selectedEnemyActor = ActorManager.Instance.EnemyActors.Selected.Value == null ? null : ActorManager.Instance.EnemyActors.Selected.Value.MainActor;
            var skillEffect = skillEffectModel.SkillEffect;

            var actors = new List<Actor>();
            switch (skillEffect.target)
            {
                // Returns at once, skipping the filter and target_type stages; with a null user
                // the list holds a single null.
                case (int)Target.User:
                    return new List<Actor> { user };
                case (int)Target.Ally:
                    actors.AddRange(myActors.MainActors);
                    break;
                case (int)Target.Enemy:
                    actors.AddRange(enemyActors.MainActors);
                    break;
                case (int)Target.All:
                    actors.AddRange(myActors.MainActors);
                    actors.AddRange(enemyActors.MainActors);
                    break;
                // An unknown target value leaves the list empty, so every later stage yields no
                // targets.
                default:
                    break;
            }

            var atActors = new List<Actor>();
            var targetAddValue = skillEffect.target_add_value;
            switch ((TargetAdd)skillEffect.target_add)
            {
                // Player actors match on CharacterId and enemy actors on EnemyId; actors of any
                // other type are dropped.
                case TargetAdd.Character:
                    foreach (var actor in actors)
                    {
                        if (actor is MyActor)
                        {
                            var myActor = actor as MyActor;
                            if (myActor.CharacterId != targetAddValue) continue;
                            atActors.Add(actor);
                        }
                        else if (actor is EnemyActor)
                        {
                            var enemyActor = actor as EnemyActor;
                            if (enemyActor.EnemyId != targetAddValue) continue;
                            atActors.Add(actor);
                        }
                    }
                    break;
                case TargetAdd.Style:
                    foreach (var actor in actors)
                    {
                        if (actor.Style != targetAddValue) continue;
                        atActors.Add(actor);
                    }
                    break;
                // Only player actors carry a weapon category, so every enemy is dropped by this
                // filter.
                case TargetAdd.Weapon:
                    foreach (var actor in actors)
                    {
                        if (!(actor is MyActor)) continue;
                        var myActor = actor as MyActor;
                        if (myActor.WeaponCategory != targetAddValue) continue;
                        atActors.Add(actor);
                    }
                    break;
                default:
                    // No filter: atActors becomes the same list object as actors.
                    atActors = actors;
                    break;
            }

            var targets = new List<Actor>();
            // Most types read this value as a maximum count; Row and Column read it as a
            // TargetMatrixType.
            var count = skillEffect.target_type_value;
            switch ((TargetType)skillEffect.target_type)
            {
                case TargetType.Multiple:
                    {
                        var aliveActors = atActors.Where(actor => actor.Buddy.IsAlive).ToList();
                        if (aliveActors.Any())
                        {
                            // Capped at the number alive. For example, 5 alive with count 3 gives
                            // 3 picks through GetAutoTargets, which removes each pick from
                            // aliveActors.
                            var getCount = Mathf.Min(aliveActors.Count, count);
                            targets = GetAutoTargets(user, selectedEnemyActor, aliveActors, getCount, skillEffect.effect_type);
                        }
                    }
                    break;
                case TargetType.RandomMultiple:
                    {
                        var aliveActors = atActors.Where(actor => actor.Buddy.IsAlive).ToList();
                        if (aliveActors.Any())
                        {
                            var getCount = Mathf.Min(aliveActors.Count, count);
                            // Samples without replacement: each pick is removed, and
                            // Random.Range's exclusive upper bound keeps the index valid as the
                            // list shrinks. For example, 4 alive with count 2 gives 2 distinct
                            // actors.
                            for (var i = 0; i < getCount; i++)
                            {
                                var aliveCount = aliveActors.Count;
                                var index = UnityEngine.Random.Range(0, aliveCount);
                                targets.Add(aliveActors[index]);
                                aliveActors.RemoveAt(index);
                            }
                        }
                    }
                    break;
                case TargetType.Row:
                    {
                        var aliveActors = atActors.Where(actor => actor.Buddy.IsAlive).ToList();
                        if (aliveActors.Any())
                        {
                            // Rows group alive actors by PositionIndex.y. A matrix value outside
                            // the four cases leaves targets empty.
                            switch ((TargetMatrixType)count)
                            {
                                case TargetMatrixType.Style:
                                    // Style takes the whole row of the single auto-picked target.
                                    var actor1 = GetAutoTarget(user, selectedEnemyActor, aliveActors, skillEffect.effect_type);
                                    var y1 = actor1.PositionIndex.y;
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.y == y1));
                                    break;
                                case TargetMatrixType.Front:
                                    var y2 = aliveActors.Min(a => a.PositionIndex.y);
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.y == y2));
                                    break;
                                case TargetMatrixType.Back:
                                    var y3 = aliveActors.Max(a => a.PositionIndex.y);
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.y == y3));
                                    break;
                                case TargetMatrixType.Random:
                                    var actor4 = aliveActors[UnityEngine.Random.Range(0, aliveActors.Count)];
                                    var y4 = actor4.PositionIndex.y;
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.y == y4));
                                    break;
                            }
                        }
                    }
                    break;
                case TargetType.Column:
                    {
                        var aliveActors = atActors.Where(actor => actor.Buddy.IsAlive).ToList();
                        if (aliveActors.Any())
                        {
                            // Same as Row but grouped by PositionIndex.z.
                            switch ((TargetMatrixType)count)
                            {
                                case TargetMatrixType.Style:
                                    var actor1 = GetAutoTarget(user, selectedEnemyActor, aliveActors, skillEffect.effect_type);
                                    var z1 = actor1.PositionIndex.z;
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.z == z1));
                                    break;
                                case TargetMatrixType.Front:
                                    var z2 = aliveActors.Min(a => a.PositionIndex.z);
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.z == z2));
                                    break;
                                case TargetMatrixType.Back:
                                    var z3 = aliveActors.Max(a => a.PositionIndex.z);
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.z == z3));
                                    break;
                                case TargetMatrixType.Random:
                                    var actor4 = aliveActors[UnityEngine.Random.Range(0, aliveActors.Count)];
                                    var z4 = actor4.PositionIndex.z;
                                    targets.AddRange(aliveActors.Where(a => a.PositionIndex.z == z4));
                                    break;
                            }
                        }
                    }
                    break;
                case TargetType.All:
                    // Only alive actors are taken; no count cap applies.
                    targets.AddRange(atActors.Where(actor => actor.Buddy.IsAlive));
                    break;
                case TargetType.DeadMultiple:
                    {
                        var deadActors = atActors.Where(actor => actor.Buddy.IsDead).ToList();
                        if (deadActors.Any())
                        {
                            // Like RandomMultiple, but samples without replacement from dead
                            // actors.
                            var getCount = Mathf.Min(deadActors.Count, count);
                            for (var i = 0; i < getCount; i++)
                            {
                                var deadCount = deadActors.Count;
                                var index = UnityEngine.Random.Range(0, deadCount);
                                targets.Add(deadActors[index]);
                                deadActors.RemoveAt(index);
                            }
                        }
                    }
                    break;
                case TargetType.DeadAll:
                    // Every dead actor after filtering; these are the only types that can target
                    // dead actors besides User.
                    targets.AddRange(atActors.Where(actor => actor.Buddy.IsDead));
                    break;
                case TargetType.LowHp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // Alive only, ascending by current HP, at most count entries; count 0 or
                        // less gives none. OrderBy is stable, so ties keep the filtered list
                        // order. The result is each buddy's MainActor.
                        var number = aliveBuddies.OrderBy(buddy => buddy.CurrentHp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.HighHp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // Descending order is made by negating the key, so the highest HP comes
                        // first.
                        var number = aliveBuddies.OrderBy(buddy => -(int)buddy.CurrentHp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.LowSp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        var number = aliveBuddies.OrderBy(buddy => buddy.CurrentSp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.HighSp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        var number = aliveBuddies.OrderBy(buddy => -(float)buddy.CurrentSp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.LowReducedHp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // The key is HP missing from max; for example, max 100 and current 70
                        // gives 30, so the least-damaged come first.
                        var number = aliveBuddies.OrderBy(buddy => (int)buddy.MaxHp.Value - (int)buddy.CurrentHp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.HighReducedHp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // Negated missing HP, so the most-damaged come first.
                        var number = aliveBuddies.OrderBy(buddy => -((int)buddy.MaxHp.Value - (int)buddy.CurrentHp.Value)).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.LowReducedSp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // Same as LowReducedHp for SP, with current SP read as a float.
                        var number = aliveBuddies.OrderBy(buddy => (int)buddy.MaxSp.Value - (float)buddy.CurrentSp.Value).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
                case TargetType.HighReducedSp:
                    {
                        var buddies = atActors.Select(actor => actor.Buddy);
                        var aliveBuddies = buddies.Where(buddy => buddy.IsAlive);
                        // Negated missing SP, so the actor lacking the most SP comes first.
                        var number = aliveBuddies.OrderBy(buddy => -((int)buddy.MaxSp.Value - (float)buddy.CurrentSp.Value)).Take(count);
                        targets = number.Select(buddy => buddy.MainActor).ToList();
                    }
                    break;
            }
            // Any target_type not handled above returns an empty list.
            return targets;
        }

        /// <summary>
        /// Makes up to getCount single picks and removes each pick from the caller's list so it
        /// cannot be chosen twice; that list is changed in place. Stops early if a pick comes back
        /// null.
        /// </summary>
        private static List<Actor> GetAutoTargets(Actor user, Actor selected, List<Actor> targets, int getCount, int effectType)
        {
            var actors = new List<Actor>();
            for (var i = 0; i < getCount; i++)
            {
                var actor = GetAutoTarget(user, selected, targets, effectType);
                if (actor == null)
                {
                    return actors;
                }
                actors.Add(actor);
                targets.Remove(actor);
            }
            return actors;
        }

        /// <summary>
        /// Picks one target in priority order: a poisoned ally for ailment recovery, then the
        /// selected enemy, then by style matchup. Player users with weapon category 1, 2 or 5 then
        /// only accept the smallest-y actor in a column, and the pick is redone if the chosen
        /// target fails that rule.
        /// </summary>
        private static Actor GetAutoTarget(Actor user, Actor selected, List<Actor> targets, int effectType)
        {
            if (user == null)
            {
                Debug.LogError("フレンドがターゲットの自動抽選をした.");
                return null;
            }
            var target = default(Actor);
            // Works on a copy, so the removal during re-picking does not change the caller's list.
            targets = new List<Actor>(targets);
            // An empty list gives null, which ends both GetAutoTargets and the re-pick recursion.
            if (targets.IsNullOrNotAny()) return target;
            // 状態異常回復の時は 対象に入っていない敵がターゲットになることを防ぐ
            if (effectType == (int)EffectType.StatusAilmentRecover)
            {
                // Chooses at random among candidates whose poison flag is set, and keeps it only
                // if it is on the user's side.
                var actor = targets.Where(a => a.Buddy.StatusAilment[(int)StatusAilmentType.Poison].Value).Random();
                if (actor != null && user.IsEnemy == actor.IsEnemy)
                {
                    target = actor;
                }
            }
            // The selected actor is used only if it is a candidate, lies on the other side from
            // the user, and at least one candidate is on that other side.
            if (target == null && selected != null && targets.Contains(selected))
            {
                foreach (var actor in targets)
                {
                    if (user.IsEnemy == actor.IsEnemy) continue;
                    if (user.IsEnemy != selected.IsEnemy)
                    {
                        target = selected;
                        // Clearing the local copy means a re-pick after this target is rejected
                        // will not offer it again.
                        selected = null;
                        break;
                    }
                }
            }
            // Candidates are grouped by the user's style matchup: effective style first, then
            // neutral, then ineffective. Because the list is not empty, at least one group has
            // members.
            if (target == null)
            {
                var effStyleActors = new List<Actor>();
                var othActorsStyles = new List<Actor>();
                var notEffStyleActors = new List<Actor>();
                foreach (var actor in targets)
                {
                    if (actor.Style == (int)user.Style.GetEffectiveStyle())
                    {
                        effStyleActors.Add(actor);
                    }
                    else if (actor.Style == (int)user.Style.GetIneffectiveStyle())
                    {
                        notEffStyleActors.Add(actor);
                    }
                    else
                    {
                        othActorsStyles.Add(actor);
                    }
                }
                if (effStyleActors.Any())
                {
                    target = effStyleActors.Random();
                }
                else if (othActorsStyles.Any())
                {
                    target = othActorsStyles.Random();
                }
                else
                {
                    target = notEffStyleActors.Random();
                }
            }
            // Enemy users skip the weapon rule.
            if (user.IsEnemy) return target;
            var myActor = user as MyActor;
            // For these categories, a target is rejected if any other candidate in the same column
            // (z) has a smaller y. For example, a pick at y 2 with another actor at y 1 in that
            // column is removed and a new pick is made.
            switch (myActor.WeaponCategory)
            {
                case 1:
                case 2:
                case 5:
                    Actor target2 = null;
                    foreach (var actor in targets)
                    {
                        if (target.PositionIndex.z != actor.PositionIndex.z) continue;
                        if (target.PositionIndex.y > actor.PositionIndex.y)
                        {
                            target2 = target;
                            break;
                        }
                    }
                    if (target2 != null)
                    {
                        targets.Remove(target2);
                        target = null;
                    }
                    break;
                default:
                    break;
            }
            //被った場合引き直し
            if (target == null)
            {
                // Each rejection removes one candidate, and the smallest-y actor of every column
                // passes the rule, so the recursion ends.
                return GetAutoTarget(user, selected, targets, effectType);
            }
            return target;
        }
    }
}
