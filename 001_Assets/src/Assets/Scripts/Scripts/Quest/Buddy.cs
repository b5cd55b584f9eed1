// A unit on the battlefield (one of the party's or an enemy): a main actor and an optional sub actor sharing HP, SP,
// the action gauge, status ailments, buffs, debuffs and status effects, as the Quest scene's presenters and StatusEffect* use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// Nothing here assigns mainActor or subActor, yet most members dereference mainActor without a
    /// check, so a subclass must set it before use; subActor may stay null. ResetParameter must
    /// run, after MaxHp is set, before GetParamenter or IncreaseBattleGauge, because it creates the
    /// Buff and Debuff keys they read.
    /// </summary>
    public abstract class Buddy : MonoBehaviour, IDisposable
    {
        [SerializeField] protected Transform mainActorPosition;
        [SerializeField] protected Transform subActorPosition;

        protected Actor mainActor;
        protected Actor subActor;

        /// <summary>
        /// SetBattleEffect fills this queue and PlayBattleEffect drains it in FIFO order.
        /// </summary>
        private readonly Queue<KeyValuePair<BattleEffectUI, SkillEffect>> battleEffects = new Queue<KeyValuePair<BattleEffectUI, SkillEffect>>();
        /// <summary>
        /// onDamage fires when damage is applied to CurrentHp; onDamageDisplay fires when it is
        /// shown on DisplayHp.
        /// </summary>
        private readonly Subject<int> onDamage = new Subject<int>();
        private readonly Subject<int> onDamageDisplay = new Subject<int>();

        public static Buddy Create(Transform parent, string path)
        {
            // Awake runs inside Instantiate for an active prefab, so the ailment table exists by
            // the time Create returns.
            var buddy = Instantiate(ResourceLoader.Load<Buddy>(path), parent);
            // The local transform is reset so the unit sits at the parent's origin, whatever the
            // prefab stored.
            buddy.transform.localPosition = Vector3.zero;
            buddy.transform.localRotation = Quaternion.identity;
            buddy.transform.localScale = Vector3.one;
            return buddy;
        }

        /// <summary>
        /// Both are set only by Initialize.
        /// </summary>
        public int Index { get; private set; }
        public Vector3Int PositionIndex { get; private set; }

        public Actor MainActor => mainActor;
        public Actor SubActor => subActor;
        public bool ExistSubActor => subActor != null;

        /// <summary>
        /// Each Current value is what the rules read, and its Display twin is what the screen
        /// shows; Display can lag behind, for example after HpDamage with display false.
        /// </summary>
        public ReactiveProperty<ObscuredInt> MaxHp { get; } = new ReactiveProperty<ObscuredInt>();
        public ReactiveProperty<ObscuredInt> MaxSp { get; } = new ReactiveProperty<ObscuredInt>();
        public ReactiveProperty<ObscuredInt> CurrentHp { get; } = new ReactiveProperty<ObscuredInt>();
        public ReactiveProperty<ObscuredFloat> CurrentSp { get; } = new ReactiveProperty<ObscuredFloat>();
        public ReactiveProperty<ObscuredInt> DisplayHp { get; } = new ReactiveProperty<ObscuredInt>();
        public ReactiveProperty<ObscuredFloat> DisplaySp { get; } = new ReactiveProperty<ObscuredFloat>();
        public FloatReactiveProperty HpRegene { get; } = new FloatReactiveProperty();
        public FloatReactiveProperty SpRegene { get; } = new FloatReactiveProperty();
        /// <summary>
        /// Reaching 1 makes IsStandby true; nothing here caps the gauge.
        /// </summary>
        public FloatReactiveProperty BattleGauge { get; } = new FloatReactiveProperty();
        public BoolReactiveProperty IsDown { get; } = new BoolReactiveProperty();
        public BoolReactiveProperty IsSkillStandby { get; } = new BoolReactiveProperty();

        // Status ailments on or off, keyed by StatusAilmentType (callers index it by the type or its number).
        public class AilmentTable : Dictionary<int, BoolReactiveProperty>
        {
            /// <summary>
            /// Looks up by the type's number; Awake adds every StatusAilmentType value, so a lookup
            /// by type finds its entry.
            /// </summary>
            public BoolReactiveProperty this[StatusAilmentType type] => this[(int)type];
        }

        public AilmentTable StatusAilment { get; } = new AilmentTable();
        /// <summary>
        /// Percent points keyed by the number of each ParameterType; until ResetParameter fills in
        /// a zero for each type, GetParamenter throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, ObscuredInt> Buff { get; } = new Dictionary<int, ObscuredInt>();
        public Dictionary<int, ObscuredInt> Debuff { get; } = new Dictionary<int, ObscuredInt>();
        public ReactiveCollection<StatusEffect> StatusEffects { get; } = new ReactiveCollection<StatusEffect>();
        /// <summary>
        /// Effects listed here leave StatusEffects at the end of the next UpdateStatusEffects,
        /// after every effect has had its update.
        /// </summary>
        public List<StatusEffect> RemoveStatusEffects { get; } = new List<StatusEffect>();

        public bool IsHide { get; set; }
        /// <summary>
        /// Honoured only by the three-argument SetHp, and so by HpDamage and HpRecover; SetHp(int)
        /// can still reach 0.
        /// </summary>
        public bool IsNoDead { get; set; }
        public bool IsOverrideMotion { set { mainActor.IsOverrideMotion = value; if (ExistSubActor) subActor.IsOverrideMotion = value; } }
        /// <summary>
        /// Reads CurrentHp, not DisplayHp, so a unit can count as dead while its bar still shows
        /// HP.
        /// </summary>
        public bool IsDead => (int)CurrentHp.Value <= 0;
        public bool IsAlive => !IsDead;
        public bool IsStandby => BattleGauge.Value >= 1f;

        public IObservable<int> OnDamage => onDamage;
        public IObservable<int> OnDamageDisplay => onDamageDisplay;
        public IEnumerable<KeyValuePair<BattleEffectUI, SkillEffect>> BattleEffects => battleEffects;

        private void Awake()
        {
            // Enum.GetValues repeats a number that two names share; Distinct makes one property
            // per number.
            foreach (var type in Enum.GetValues(typeof(StatusAilmentType)).Cast<int>().Distinct())
            {
                StatusAilment[type] = new BoolReactiveProperty();
            }
            // An effect takes hold (its first application) as it reaches the unit.
            StatusEffects.ObserveAdd().Subscribe(e => e.Value.Enter()).AddTo(this);
        }

        public virtual void Initialize(int index, Vector3Int posIndex)
        {
            Index = index;
            PositionIndex = posIndex;
        }

        public void ResetParameter()
        {
            // MaxHp must be set first: HP fills up to it and SP starts at 0, with both display
            // values following.
            SetHp(MaxHp.Value);
            SetSp(0);
            HpRegene.Value = 0;
            SpRegene.Value = 0;
            // Cleared, then refilled with 0 for every ParameterType so that GetParamenter finds
            // each key.
            Buff.Clear();
            Debuff.Clear();
            foreach (var type in Enum.GetValues(typeof(ParameterType)).Cast<int>())
            {
                Buff[type] = 0;
                Debuff[type] = 0;
            }
            // Ailments are switched off, not replaced, so existing subscribers keep their
            // properties; StatusEffects is not touched here.
            foreach (var ailment in StatusAilment.Values)
            {
                ailment.Value = false;
            }
            ResetBattleGauge();
        }

        // Main and sub actors' base parameter averaged, raised by buffs and lowered by debuffs (percent).
        public int GetParamenter(ParameterType type)
        {
            var id = (int)type;
            var value = (float)GetBaseParameter(id);
            // For example, main 100 and sub 60 average to 80, and a buff of 30 with a debuff of 10
            // gives 80 × 120 / 100 = 96; a debuff larger than 100 plus the buff gives 0.
            return Mathf.Max(0, Mathf.FloorToInt(value * (100 + (int)Buff[id] - (int)Debuff[id]) / 100f));
        }

        /// <summary>
        /// Adds both actors' base values with no averaging and no buffs: 100 and 60 give 160.
        /// </summary>
        public int GetTotalParamenter(ParameterType type)
        {
            var id = (int)type;
            return (int)mainActor.BaseParameter[id] + (ExistSubActor ? (int)subActor.BaseParameter[id] : 0);
        }

        private int GetBaseParameter(int id)
        {
            if (!ExistSubActor)
                return mainActor.BaseParameter[id];
            // Integer division rounds down: 101 and 60 give 80.
            return ((int)mainActor.BaseParameter[id] + (int)subActor.BaseParameter[id]) / 2;
        }

        // The chance (percent) this unit adds to a status ailment of the given type: give_*_per (301-307).
        public int GetValueGiveStatusAilment(int ailmentType)
        {
            // An ailmentType of 3 reads ParameterType 303, which needs that key in Buff and
            // Debuff.
            return GetParamenter((ParameterType)(300 + ailmentType));
        }

        // The chance (percent) this unit takes off a status ailment of the given type: resist_*_per (201-207).
        public int GetValueResistStatusAilment(int ailmentType)
        {
            return GetParamenter((ParameterType)(200 + ailmentType));
        }

        /// <summary>
        /// Clamps to the range 0 to MaxHp, ignoring IsNoDead, and updates DisplayHp at once.
        /// </summary>
        public void SetHp(int value)
        {
            CurrentHp.Value = Mathf.Clamp(value, 0, MaxHp.Value);
            DisplayHp.Value = CurrentHp.Value;
        }

        /// <summary>
        /// Works the same way for SP: clamps to the range 0 to MaxSp and shows the result at once.
        /// </summary>
        public void SetSp(float value)
        {
            CurrentSp.Value = Mathf.Clamp(value, 0, MaxSp.Value);
            DisplaySp.Value = CurrentSp.Value;
        }

        // apply: changes the value the rules read; display: changes what the screen shows, once the hit is played.
        public void SetHp(int value, bool apply, bool display)
        {
            // With IsNoDead the floor is 1: a unit with 5 HP that takes 20 damage ends at 1.
            if (apply)
                CurrentHp.Value = Mathf.Clamp(value, IsNoDead ? 1 : 0, MaxHp.Value);
            if (display)
                DisplayHp.Value = CurrentHp.Value;
        }

        public void HpDamage(int value, bool apply = true, bool display = true)
        {
            if (apply)
            {
                SetHp((int)CurrentHp.Value - value, true, false);
                // Emits the requested value, not the HP actually removed: 20 damage on 5 HP emits
                // 20.
                onDamage.OnNext(value);
            }
            if (display)
            {
                // DisplayHp drops by value but not below CurrentHp: with current 40, display 100
                // and value 30, the display becomes 70; a second display-only 30 takes it to 40.
                DisplayHp.Value = Mathf.Max((int)CurrentHp.Value, (int)DisplayHp.Value - value);
                onDamageDisplay.OnNext(value);
            }
        }

        public void HpRecover(int value, bool apply = true, bool display = true)
        {
            if (apply)
                SetHp((int)CurrentHp.Value + value, true, false);
            // The display rises by value but not above CurrentHp.
            if (display)
                DisplayHp.Value = Mathf.Min((int)CurrentHp.Value, (int)DisplayHp.Value + value);
        }

        public void SpRecover(float value, bool apply = true, bool display = true)
        {
            // SP has no IsNoDead floor, and unlike HP the display jumps straight to the current
            // value.
            if (apply)
                CurrentSp.Value = Mathf.Clamp((float)CurrentSp.Value + value, 0, MaxSp.Value);
            if (display)
                DisplaySp.Value = CurrentSp.Value;
        }

        public void SpDamage(float value, bool apply = true, bool display = true)
        {
            // Passes the value negated to SpRecover, so SP never drops below 0.
            SpRecover(-value, apply, display);
        }

        public void IncreaseBattleGauge(float deltaTime)
        {
            // With an effective Speed of 100 the gauge gains 1 per second of deltaTime; at Speed
            // 50 it takes two seconds to reach IsStandby.
            BattleGauge.Value += deltaTime * GetParamenter(ParameterType.Speed) / 100f;
        }

        public void ResetBattleGauge()
        {
            BattleGauge.Value = 0;
        }

        public void UpdateStatusEffects(float deltaTime, bool inBattleAction)
        {
            // Loops over a snapshot, so an effect may change StatusEffects during its update
            // without breaking the loop.
            foreach (var effect in StatusEffects.ToArray())
            {
                effect.Update(deltaTime, inBattleAction);
            }
            // Effects that finished (ApplyStatusEffect lists them here) leave the unit, ending (a buff or ailment undone).
            foreach (var effect in RemoveStatusEffects)
            {
                // Remove runs first, so StatusEffects subscribers see the removal before Exit and
                // Dispose.
                StatusEffects.Remove(effect);
                effect.Exit();
                effect.Dispose();
            }
            RemoveStatusEffects.Clear();
        }

        /// <summary>
        /// Lists the parameters whose buff is above 0; CurrentDebuffs does the same for debuffs.
        /// </summary>
        public List<ParameterType> CurrentBuffs()
        {
            return Buff.Where(pair => (int)pair.Value > 0).Select(pair => (ParameterType)pair.Key).ToList();
        }

        public List<ParameterType> CurrentDebuffs()
        {
            return Debuff.Where(pair => (int)pair.Value > 0).Select(pair => (ParameterType)pair.Key).ToList();
        }

        public List<StatusAilmentType> CurrentAilments()
        {
            return StatusAilment.Where(pair => pair.Value.Value).Select(pair => (StatusAilmentType)pair.Key).ToList();
        }

        public List<EffectType> CurrentOtherEffects()
        {
            // Only interval effects count, and each EffectType appears once.
            return StatusEffects.Where(e => e.IsIntervalEffect).Select(e => e.EffectType).Distinct().ToList();
        }

        /// <summary>
        /// The same lists, given as numbers.
        /// </summary>
        public List<int> CurrentBuffsAsInt() => CurrentBuffs().Select(t => (int)t).ToList();
        public List<int> CurrentDebuffsAsInt() => CurrentDebuffs().Select(t => (int)t).ToList();
        public List<int> CurrentAilmentsAsInt() => CurrentAilments().Select(t => (int)t).ToList();
        public List<int> CurrentOtherEffectsAsInt() => CurrentOtherEffects().Select(t => (int)t).ToList();

        public void SetBattleEffect(BattleEffectUI ui, SkillEffect effect)
        {
            // Either part may be null; PlayBattleEffect skips a null part.
            battleEffects.Enqueue(new KeyValuePair<BattleEffectUI, SkillEffect>(ui, effect));
        }

        // Shows the queued hit effects one a frame.
        public IEnumerator PlayBattleEffect()
        {
            // Pairs queued while this runs also play; the coroutine ends when the queue is empty.
            while (battleEffects.Count > 0)
            {
                var pair = battleEffects.Dequeue();
                if (pair.Key != null)
                    pair.Key.gameObject.SetActive(true);
                if (pair.Value != null)
                    pair.Value.gameObject.SetActive(true);
                yield return null;
            }
        }

        public void SetSpineAnimatorState(SpineAnimatorState state, bool isPlaySameState = true)
        {
            // GetString turns the state into the name that both actors receive.
            SetSpineAnimatorState(state.GetString(), isPlaySameState);
        }

        public void SetSpineAnimatorState(string stateName, bool isPlaySameState = true)
        {
            mainActor.SetSpineAnimatorState(stateName, isPlaySameState);
            if (ExistSubActor)
                subActor.SetSpineAnimatorState(stateName, isPlaySameState);
        }

        public IObservable<Unit> SetSpineAnimatorStateObservable(SpineAnimatorState state)
        {
            // The sub actor is started without being waited on; the returned stream follows only
            // the main actor.
            if (ExistSubActor)
                subActor.SetSpineAnimatorState(state);
            return mainActor.SetSpineAnimatorStateObservable(state);
        }

        public void SetActive(bool value)
        {
            // Shows or hides both actors together.
            SetActive(value, value);
        }

        public virtual void SetActive(bool mainValue, bool subValue)
        {
            mainActor.SetActive(mainValue);
            if (ExistSubActor)
                subActor.SetActive(subValue);
        }

        public virtual void CheckPassiveSkillTrigger(float deltaTime, PassiveActiveFlag flag)
        {
            // Checks the main actor first, then the sub; an actor without a passive skill is
            // skipped, and the skill receives this unit.
            CheckPassiveSkillTrigger(mainActor.PassiveSkill, deltaTime, flag);
            if (ExistSubActor)
                CheckPassiveSkillTrigger(subActor.PassiveSkill, deltaTime, flag);
        }

        protected void CheckPassiveSkillTrigger(PassiveSkillModel skill, float deltaTime, PassiveActiveFlag flag)
        {
            if (skill == null)
                return;
            skill.CheckTrigger(deltaTime, flag, this);
        }

        public virtual void InactivePassiveSkill(PassiveActiveFlag flag, bool isSkip = false)
        {
            // The ?. operator skips an actor that has no passive skill.
            mainActor.PassiveSkill?.DisableEffect(flag, isSkip);
            if (ExistSubActor)
                subActor.PassiveSkill?.DisableEffect(flag, isSkip);
        }

        public virtual void Dispose()
        {
            // Releases the HP, SP, gauge, down and standby properties and both damage subjects;
            // the method is virtual so subclasses can release more.
            MaxHp.DisposeSafe();
            MaxSp.DisposeSafe();
            CurrentHp.DisposeSafe();
            CurrentSp.DisposeSafe();
            DisplayHp.DisposeSafe();
            DisplaySp.DisposeSafe();
            BattleGauge.DisposeSafe();
            IsDown.DisposeSafe();
            IsSkillStandby.DisposeSafe();
            onDamage.DisposeSafe();
            onDamageDisplay.DisposeSafe();
        }
    }
}
