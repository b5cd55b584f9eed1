/*
 * Turns skill master data into runtime models. EffectModel holds one effect's numbers. They are
 * given directly, copied from another EffectModel, or read from the master table chosen by the
 * effect type, and active times of 9999 or more are stored as int.MaxValue. PassiveSkillModel,
 * built on QuestSkillModel, reads its SkillTrigger row and sets the phase flag it reacts to. On
 * each CheckTrigger call, the trigger type decides whether its effects switch on or off.
 * EnableEffect gathers StatusEffects from StatusEffectCreator into ActiveEffects and sets
 * IsActive; DisableEffect only clears that flag, and Clear empties the list.
 */
using System;
using System.Collections.Generic;
using Jallalio.Master;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Jallalio.Quest.Model
{
    /// <summary>
    /// スキルの効果モデル
    /// EffectEntityと違って対応するスキルの値[%]で入っている
    /// </summary>
    public class EffectModel
    {
        public int EffectId { get; private set; }
        public EffectType EffectType { get; private set; }
        /// <summary>
        /// int.MaxValue whenever the source time is 9999 or more; smaller values are kept as given.
        /// </summary>
        public int ActiveTime { get; private set; }
        /// <summary>
        /// For status ailments this is 3 for poison and 0 for any other kind. Types whose master
        /// case sets no interval leave it at 0.
        /// </summary>
        public int ActiveInterval { get; private set; }
        /// <summary>
        /// A percent. Buff, BuffRecover, Debuff and DebuffRecover fix it at 100 instead of reading
        /// a column.
        /// </summary>
        public int SuccessPer { get; private set; }
        /// <summary>
        /// Type, Status, Value and Target take different master columns for each effect type: for
        /// example, damage_type, damage_base and damage_value for Damage, and buff_type,
        /// buff_status, buff_value and buff_target for Buff.
        /// </summary>
        public int Type { get; private set; }
        public int Status { get; private set; }
        public int Value { get; private set; }
        public int Target { get; private set; }

        /// <summary>
        /// Takes the values directly. The parameter order differs from the property order:
        /// successPer comes before activeTime. An activeTime of 12000 is stored as int.MaxValue,
        /// while 30 stays 30.
        /// </summary>
        public EffectModel(int effectId, int effectType, int successPer, int activeTime, int activeInterval, int type, int status, int value, int target)
        {
            EffectId = effectId;
            EffectType = (EffectType) effectType;
            ActiveTime = activeTime >= 9999 ? int.MaxValue : activeTime;
            ActiveInterval = activeInterval;
            SuccessPer = successPer;
            Type = type;
            Status = status;
            Value = value;
            Target = target;
        }

        /// <summary>
        /// Copies all nine properties from model. Repeating the 9999 check leaves an already mapped
        /// int.MaxValue unchanged, because it is still at least 9999.
        /// </summary>
        public EffectModel(EffectModel model)
        {
            EffectId = model.EffectId;
            EffectType = model.EffectType;
            var activeTime = model.ActiveTime >= 9999 ? int.MaxValue : model.ActiveTime;
            ActiveTime = activeTime;
            ActiveTime = activeTime;
            ActiveInterval = model.ActiveInterval;
            SuccessPer = model.SuccessPer;
            Type = model.Type;
            Status = model.Status;
            Value = model.Value;
            Target = model.Target;
        }

        /// <summary>
        /// Looks up the row in the master table that matches effectType and copies the columns that
        /// table provides; any property a case doesn't assign stays 0. An effectType with no case
        /// leaves every property at its default, EffectId included.
        /// </summary>
        public EffectModel(int effectId, int effectType)
        {
            switch (effectType)
            {
                case (int) EffectType.Damage:
                    var damageMaster = EffectDamage.Get(effectId);
                    // A missing row is logged with the table name and effect id; each case below
                    // does the same for its own table.
                    if (damageMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_damageにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = damageMaster.success_per;
                    ActiveTime = damageMaster.active_time >= 9999 ? int.MaxValue : damageMaster.active_time;
                    ActiveInterval = damageMaster.active_interval;
                    Type = damageMaster.damage_type;
                    Status = damageMaster.damage_base;
                    Value = damageMaster.damage_value;
                    break;
                case (int) EffectType.HpRecover:
                    var hpRecoverMaster = EffectHpRecover.Get(effectId);
                    if (hpRecoverMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_hp_recoverにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = hpRecoverMaster.success_per;
                    ActiveTime = hpRecoverMaster.active_time >= 9999 ? int.MaxValue : hpRecoverMaster.active_time;
                    ActiveInterval = hpRecoverMaster.active_interval;
                    Type = hpRecoverMaster.hp_recover_type;
                    Status = hpRecoverMaster.hp_recover_status;
                    Value = hpRecoverMaster.hp_recover_value;
                    break;
                // HpReduce, and SpReduce below, assign no ActiveTime or ActiveInterval, so both
                // stay 0.
                case (int) EffectType.HpReduce:
                    var hpReduceMaster = EffectHpReduce.Get(effectId);
                    if (hpReduceMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_hp_reduceにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = hpReduceMaster.success_per;
                    Type = hpReduceMaster.hp_reduce_type;
                    Status = hpReduceMaster.hp_reduce_status;
                    Value = hpReduceMaster.hp_reduce_value;
                    break;
                case (int) EffectType.SpRecover:
                    var spRecoverMaster = EffectSpRecover.Get(effectId);
                    if (spRecoverMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_sp_recoverにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = spRecoverMaster.success_per;
                    ActiveTime = spRecoverMaster.active_time >= 9999 ? int.MaxValue : spRecoverMaster.active_time;
                    ActiveInterval = spRecoverMaster.active_interval;
                    Type = spRecoverMaster.sp_recover_type;
                    Status = spRecoverMaster.sp_recover_status;
                    Value = spRecoverMaster.sp_recover_value;
                    break;
                case (int) EffectType.SpReduce:
                    var spReduceMaster = EffectSpReduce.Get(effectId);
                    if (spReduceMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_sp_reduceにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = spReduceMaster.success_per;
                    Type = spReduceMaster.sp_reduce_type;
                    Status = spReduceMaster.sp_reduce_status;
                    Value = spReduceMaster.sp_reduce_value;
                    break;
                // Resurrection fills only the success rate, Type and Value besides the id and
                // type; Status, ActiveTime and ActiveInterval stay 0.
                case (int) EffectType.Resurrection:
                    var resurrectionMaster = EffectResurrection.Get(effectId);
                    if (resurrectionMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_resurrectionにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = resurrectionMaster.success_per;
                    Type = resurrectionMaster.resurrection_type;
                    Value = resurrectionMaster.resurrection_value;
                    break;
                // Type holds the ailment kind, which also chooses the interval below; Status and
                // Value stay 0.
                case (int) EffectType.StatusAilment:
                    var statusAilmentMaster = EffectStatusAilment.Get(effectId);
                    if (statusAilmentMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_status_ailmentにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = statusAilmentMaster.success_per;
                    ActiveTime = statusAilmentMaster.active_time >= 9999 ? int.MaxValue : statusAilmentMaster.active_time;
                    // 毒の場合、履歴メッセージが出ないと分からないので、値を入れておく。
                    ActiveInterval = statusAilmentMaster.status_ailment_type == (int) StatusAilmentType.Poison ? 3 : 0;
                    Type = statusAilmentMaster.status_ailment_type;
                    break;
                // Only the success rate and the ailment kind in Type are read from the row.
                case (int) EffectType.StatusAilmentRecover:
                    var statusAilmentRecoverMaster = EffectStatusAilmentRecover.Get(effectId);
                    if (statusAilmentRecoverMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_status_ailment_recoverにeffect_id:{0}が存在しない", effectId));
                    }

                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = statusAilmentRecoverMaster.success_per;
                    Type = statusAilmentRecoverMaster.status_ailment_type;
                    break;
                // Success is fixed at 100 rather than read from the row; the later buff and debuff
                // cases do the same.
                case (int) EffectType.Buff:
                    var buffMaster = EffectBuff.Get(effectId);
                    if (buffMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_buffにeffect_id:{0}が存在しない", effectId));
                    }
                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = 100;
                    ActiveTime = buffMaster.active_time >= 9999 ? int.MaxValue : buffMaster.active_time;
                    Type = buffMaster.buff_type;
                    Status = buffMaster.buff_status;
                    Value = buffMaster.buff_value;
                    Target = buffMaster.buff_target;
                    break;
                // Only Target is read from the row; time, Type, Status and Value stay 0.
                case (int) EffectType.BuffRecover:
                    var buffRecoverMaster = EffectBuffRecover.Get(effectId);
                    if (buffRecoverMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_buff_recoverにeffect_id:{0}が存在しない", effectId));
                    }
                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = 100;
                    Target = buffRecoverMaster.buff_target;
                    break;
                // Reads the same buff_type, buff_status and buff_value column names as Buff, but
                // takes its target from debuff_target.
                case (int) EffectType.Debuff:
                    var debuffMaster = EffectDebuff.Get(effectId);
                    if (debuffMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_debuffにeffect_id:{0}が存在しない", effectId));
                    }
                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = 100;
                    ActiveTime = debuffMaster.active_time >= 9999 ? int.MaxValue : debuffMaster.active_time;
                    Type = debuffMaster.buff_type;
                    Status = debuffMaster.buff_status;
                    Value = debuffMaster.buff_value;
                    Target = debuffMaster.debuff_target;
                    break;
                // Like BuffRecover, only Target is read, here from debuff_target.
                case (int) EffectType.DebuffRecover:
                    var debuffRecoverMaster = EffectDebuffRecover.Get(effectId);
                    if (debuffRecoverMaster == null)
                    {
                        UnityEngine.Debug.LogError(string.Format("m_effect_debuff_recoverにeffect_id:{0}が存在しない", effectId));
                    }
                    EffectId = effectId;
                    EffectType = (EffectType) effectType;
                    SuccessPer = 100;
                    Target = debuffRecoverMaster.debuff_target;
                    break;
            }
        }

        /// <summary>
        /// Replaces time, interval and value for HpRecover and SpRecover only: value1 is the active
        /// time (9999 or more becomes int.MaxValue), value2 the interval and value3 the value. For
        /// example, (HpRecover, 10000, 2, 50) gives ActiveTime int.MaxValue, interval 2 and value
        /// 50. Any other type logs an error and changes nothing.
        /// </summary>
        public void OverrideValue(EffectType effectType, int value1, int value2, int value3)
        {
            switch (effectType)
            {
                case EffectType.HpRecover:
                    ActiveTime = value1 >= 9999 ? int.MaxValue : value1;
                    ActiveInterval = value2;
                    Value = value3;
                    break;
                case EffectType.SpRecover:
                    ActiveTime = value1 >= 9999 ? int.MaxValue : value1;
                    ActiveInterval = value2;
                    Value = value3;
                    break;
                default:
                    UnityEngine.Debug.LogError("定義されてない武器スキルタイプ");
                    break;
            }
        }
    }

    /// <summary>パッシブスキルのモデル</summary>
    public class PassiveSkillModel : QuestSkillModel, IDisposable
    {
        /// <summary>スキル・トリガー</summary>
        public Master.SkillTrigger skillTrigger { get; private set; }
        /// <summary>スキルのアクティブ判定</summary> 
        public IReadOnlyReactiveProperty<bool> IsActive => isActive;
        /// <summary> 有効化されたスキルの効果</summary>
        public List<StatusEffect> ActiveEffects { get; } = new List<StatusEffect>();
        /// <summary>
        /// The single phase bit taken from the trigger's active_type. CheckTrigger and
        /// DisableEffect act only when the caller's flag shares this bit; for example, Quest
        /// combined with Battle matches a Battle skill.
        /// </summary>
        protected PassiveActiveFlag activeFlag;

        /// <summary>
        /// Remaining activations for the HpZero trigger; Reset sets it to type_value_1.
        /// </summary>
        private float activeCount;
        /// <summary>
        /// Countdown for the TimeElapsed trigger, reduced by each deltaTime passed in; Reset sets
        /// it to type_value_1.
        /// </summary>
        private float timer;
        /// <summary>
        /// Backing field for IsActive: set true by EnableEffect and false by DisableEffect.
        /// </summary>
        private BoolReactiveProperty isActive = new BoolReactiveProperty();

        /// <summary>
        /// A missing trigger row logs an error and returns early, before activeFlag, activeCount
        /// and timer are set.
        /// </summary>
        public PassiveSkillModel(int skillId, SkillCategory skillCategory) : base(skillId, skillCategory)
        {
            skillTrigger = Master.SkillTrigger.Get(Skill.skill_trigger_id);
            if (skillTrigger == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill{0}に設定されているskill_trigger_idがm_skill_triggerに存在しない", skillId));
                return;
            }

            SetTriggerFlag();
            Reset();
        }

        /// <summary>
        /// Same as the other constructor, but passes the three extra values on to QuestSkillModel.
        /// </summary>
        public PassiveSkillModel(int skillId, SkillCategory skillCategory, int value1, int value2, int value3) : base(skillId, skillCategory, value1, value2, value3)
        {
            skillTrigger = Master.SkillTrigger.Get(Skill.skill_trigger_id);
            if (skillTrigger == null)
            {
                UnityEngine.Debug.LogError(string.Format("m_skill{0}に設定されているskill_trigger_idがm_skill_triggerに存在しない", skillId));
                return;
            }

            SetTriggerFlag();
            Reset();
        }

        /// <summary>
        /// Appends every list of effects that StatusEffectCreator builds for this skill on the
        /// buddy's main actor. ActiveEffects is not emptied first, so effects from earlier enables
        /// stay until Clear runs.
        /// </summary>
        public void EnableEffect(Buddy buddy)
        {
            var effectDictionary = StatusEffectCreator.CreateSkill(this, buddy.MainActor, true);
            foreach (var effects in effectDictionary.Values)
            {
                ActiveEffects.AddRange(effects);
            }

            isActive.Value = true;
        }

        /// <summary>
        /// Returns with no change when flag shares no bit with activeFlag. With reset true, the
        /// timer and the HpZero count go back to type_value_1. ActiveEffects is left as it is; only
        /// IsActive turns false.
        /// </summary>
        public void DisableEffect(PassiveActiveFlag flag, bool reset)
        {
            if ((flag & activeFlag) == 0)
            {
                return;
            }

            if (reset)
            {
                Reset();
            }

            isActive.Value = false;
        }

        /// <summary>
        /// Both counters start from type_value_1 whatever the trigger type; for example, 10 means a
        /// 10-unit countdown and 10 HpZero activations.
        /// </summary>
        private void Reset()
        {
            activeCount = skillTrigger.type_value_1;
            timer = skillTrigger.type_value_1;
        }

        /// <summary>スキルのエフェクトを削除する</summary>
        public void Clear()
        {
            ActiveEffects.Clear();
        }

        /// <summary>
        /// Ignored unless flag matches activeFlag; otherwise the trigger type picks one check, and
        /// a type with no case does nothing. Each check re-reads the buddy's state, so repeated
        /// calls let on/off conditions follow changes in HP, style or weapon.
        /// </summary>
        public void CheckTrigger(float deltaTime, PassiveActiveFlag flag, Buddy buddy)
        {
            if ((flag & activeFlag) == 0)
            {
                return;
            }

            // タイプによって分岐
            switch ((PassiveTriggerType) skillTrigger.trigger_type)
            {
                case PassiveTriggerType.Default:
                    CheckDefault(buddy);
                    break;
                case PassiveTriggerType.TimeElapsed:
                    CheckTimeElapsed(deltaTime, buddy);
                    break;
                case PassiveTriggerType.HpMore:
                    CheckHpMore(buddy, flag);
                    break;
                case PassiveTriggerType.HpLess:
                    CheckHpLess(buddy, flag);
                    break;
                case PassiveTriggerType.HpZero:
                    CheckHpZero(buddy, flag);
                    break;
                case PassiveTriggerType.Style:
                    CheckStyle(buddy, flag);
                    break;
                case PassiveTriggerType.Weapon:
                    CheckEquipWeapon(buddy, flag);
                    break;
                case PassiveTriggerType.Friendly:
                    CheckFriendly(buddy);
                    break;
            }
        }

        /// <summary>スキルチェック デフォルト</summary>
        protected void CheckDefault(Buddy buddy)
        {
            // Enables once for a living buddy while the skill is inactive, and never disables on
            // its own.
            if (buddy.IsDead)
            {
                return;
            }
            
            if (isActive.Value)
            {
                return;
            }

            EnableEffect(buddy);
        }

        /// <summary>スキルチェック 時間経過</summary>
        protected void CheckTimeElapsed(float deltaTime, Buddy buddy)
        {
            if (buddy.IsDead)
            {
                return;
            }
            
            if (isActive.Value)
            {
                return;
            }

            // Counts down only while the buddy is alive and the skill inactive. With type_value_1
            // 5 and deltaTime 0.5, the tenth call enables it. Enabling does not refill the timer;
            // only Reset does.
            timer -= deltaTime;
            if (timer <= 0)
            {
                EnableEffect(buddy);
            }
        }

        /// <summary>スキルチェック HPが％以上</summary>
        protected void CheckHpMore(Buddy buddy, PassiveActiveFlag flag)
        {
            if (buddy.IsDead)
            {
                return;
            }
            
            // type_value_1 is a percent of max HP: MaxHp 200 and 30 give a limit of 60, so HP of
            // 60 or more enables the effect and anything below disables it without a reset.
            var limit = buddy.MaxHp.Value * skillTrigger.type_value_1 * 0.01f;
            if (buddy.CurrentHp.Value >= limit)
            {
                if (isActive.Value)
                {
                    return;
                }
                
                EnableEffect(buddy); //発動
            }
            else
            {
                DisableEffect(flag, false);
            }
        }

        /// <summary>スキルチェック HPが％以下</summary>
        protected void CheckHpLess(Buddy buddy, PassiveActiveFlag flag)
        {
            if (buddy.IsDead)
            {
                return;
            }
            
            // The mirror of HpMore: with MaxHp 200 and 30, HP of 60 or less enables the effect and
            // anything above disables it.
            var limit = buddy.MaxHp.Value * skillTrigger.type_value_1 * 0.01f;
            if (buddy.CurrentHp.Value <= limit)
            {
                if (isActive.Value)
                {
                    return;
                }
                
                EnableEffect(buddy); //発動
            }
            else
            {
                DisableEffect(flag, false); //解除
            }
        }

        /// <summary>スキルチェック HPが0になったら</summary>
        protected void CheckHpZero(Buddy buddy, PassiveActiveFlag flag)
        {
            // Fires while the buddy is dead, at most activeCount times between Resets;
            // type_value_1 1 allows one activation. A living buddy disables the effect without
            // restoring the count.
            if (buddy.IsDead)
            {
                if (isActive.Value)
                {
                    return;
                }
                
                if (activeCount <= 0)
                {
                    return;
                }

                activeCount--;
                EnableEffect(buddy); //発動
            }
            else
            {
                DisableEffect(flag, false);
            }
        }

        /// <summary> スキルチェック スタイルが X のとき</summary>
        protected void CheckStyle(Buddy buddy, PassiveActiveFlag flag)
        {
            if (buddy.IsDead)
            {
                return;
            }

            // The actor's Style is compared with type_value_1 for an exact match.
            if (buddy.MainActor.Style == skillTrigger.type_value_1)
            {
                if (isActive.Value)
                {
                    return;
                }
                
                EnableEffect(buddy); //発動
            }
            else
            {
                DisableEffect(flag, false); //解除
            }
        }

        /// <summary> スキルチェック 武器を装備しているとき</summary>
        protected void CheckEquipWeapon(Buddy buddy, PassiveActiveFlag flag)
        {
            if (buddy.IsDead)
            {
                return;
            }

            // Enemy actors return here, before the cast to MyActor below.
            if (buddy.MainActor.IsEnemy)
            {
                return;
            }

            var actor = (MyActor) buddy.MainActor;
            // Here type_value_1 is compared with the equipped WeaponId.
            if (actor.WeaponId == skillTrigger.type_value_1)
            {
                if (isActive.Value)
                {
                    return;
                }
                
                EnableEffect(buddy); //発動
            }
            else
            {
                DisableEffect(flag, false); //解除
            }
        }

        /// <summary> スキルチェック 相棒の絆レベル</summary>
        protected void CheckFriendly(Buddy buddy)
        {
            // Needs a non-enemy buddy that has a sub actor, is alive and is not yet active. There
            // is no disable branch, so once on, the effect stays on until DisableEffect is called.
            if (buddy.MainActor.IsEnemy)
            {
                return;
            }

            if (!buddy.ExistSubActor)
            {
                return;
            }

            if (buddy.IsDead)
            {
                return;
            }

            if (isActive.Value)
            {
                return;
            }

            var myBuddy = (MyBuddy) buddy;

            // type_value_1 picks the friendly record and type_value_2 is the required level. The
            // record's two character ids must match the main and sub actors in either order;
            // otherwise level stays -1 and nothing fires. For example, level 3 with type_value_2 3
            // enables.
            var friendly = LocalUser.Instance.FindFriendly(skillTrigger.type_value_1);
            var characterId1 = friendly.Master.character_id_1;
            var characterId2 = friendly.Master.character_id_2;
            var level = -1;
            if (characterId1 == myBuddy.MainActor.CharacterId
                && characterId2 == myBuddy.SubActor.CharacterId)
            {
                level = friendly.Level;
            }
            else if (characterId1 == myBuddy.SubActor.CharacterId
                     && characterId2 == myBuddy.MainActor.CharacterId)
            {
                level = friendly.Level;
            }

            if (level >= skillTrigger.type_value_2)
            {
                EnableEffect(buddy); //発動
            }
        }

        /// <summary>
        /// Maps active_type to one flag. An unknown value logs an error and leaves activeFlag at
        /// its default of 0, which no caller flag can share a bit with.
        /// </summary>
        private void SetTriggerFlag()
        {
            switch ((ActiveType) skillTrigger.active_type)
            {
                case ActiveType.Quest:
                    activeFlag = PassiveActiveFlag.Quest;
                    break;
                case ActiveType.Wave:
                    activeFlag = PassiveActiveFlag.Wave;
                    break;
                case ActiveType.Battle:
                    activeFlag = PassiveActiveFlag.Battle;
                    break;
                default:
                    UnityEngine.Debug.LogError(string.Format("m_skill_trigger {0}に設定されているactive_typeの値が不正."
                        , skillTrigger.skill_trigger_id));
                    break;
            }
        }

        /// <summary>
        /// Disposes the base first, then the isActive property.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            isActive.DisposeSafe();
        }
    }
}
