/*
 * Runs one skill taken from the skill queue. Three checks can end the action early and return to
 * BattleFlow: not enough SP, a paralysed normal attack that fails, or no targets. Otherwise the
 * code builds the status effects, plays a cut-in for bursts, starts the skill effect and polls
 * isSkillFinish, which only ExecuteSkillEffect sets. Once the effect ends, damage drives SP
 * recovery, the burst total, kill counts, enemy-skill adventures and counters. Counters reuse
 * ExecuteSkillEffect one at a time. While an unskipped burst plays, OnStateUpdate returns at once,
 * so timers and the warning gauge pause.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Jallalio.Master;
using Jallalio.Quest.UI;
using Jallalio.Quest.Model;
using Jallalio.FSM;
using UniRx;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>
    /// State presenter for a single battle action; the fields below carry state between the enter
    /// coroutine, the skip-button callback, the effect finish callback and OnStateUpdate.
    /// </summary>
    public class BattleActionPresenter : BattleCyclePresenter
    {
        /// <summary>
        /// Handle of the running skill-name coroutine, kept so a newer name can stop the older one
        /// before its 2-second hide.
        /// </summary>
        private Coroutine showSkillNameCoroutine = null;
        /// <summary>
        /// Cleared at the start of ExecuteSkillEffect and set when the effect ends or a burst is
        /// skipped; the enter coroutine and ExecuteCounter poll it every frame.
        /// </summary>
        private bool isSkillFinish = false;
        /// <summary>
        /// True from the start of an unskipped burst until its total-damage display ends;
        /// OnStateUpdate does nothing while it is set.
        /// </summary>
        private bool inJallalioBurst = false;
        /// <summary>
        /// Set from the performance manager's skip check or by the skip button; the finish handler
        /// reads it to reset the camera and effect popup positions.
        /// </summary>
        private bool isSkip = false;

        public BattleActionPresenter([Inject] FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override IEnumerator StateEnterCore()
        {
            // Marks the state as a battle action with time updates on, and keeps passive skills
            // scoped to quest, wave and battle active.
            this.updateTime = true;
            this.isBattleAction = true;
            this.passiveActiveFlag = (PassiveActiveFlag.Quest | PassiveActiveFlag.Wave | PassiveActiveFlag.Battle);

            var battleUI = this.view.BattleUI;

            // Alive enemy count before the skill; it is compared with the count afterwards to find
            // how many enemies died at the same time.
            var enemyCount = ActorManager.Instance.EnemyActors.Alives.Count;

            // The queue item supplies the skill and its user actor; through the user it gives the
            // buddy whose SP and flags change.
            var queueItem = SkillQueue.Instance.Dequeue();
            var skill = queueItem.Skill;
            var skillUser = queueItem.User;
            var skillBuddy = skillUser.Buddy;

            // These subscriptions live only for this state through OnStateDisposable. During a
            // burst, every damage display plays the damage animation, even on a dead buddy;
            // otherwise a dead buddy is marked down instead.
            foreach (var buddy in ActorManager.Instance.AllBuddy)
            {
                if (skill.IsJallalioBurst)
                {
                    buddy.OnDamageDisplay.Subscribe(value =>
                    {
                        buddy.SetSpineAnimatorState(SpineAnimatorState.BattleDamage);
                    }).AddTo(OnStateDisposable);
                }
                else
                {
                    buddy.OnDamageDisplay.Subscribe(value =>
                    {
                        if (buddy.IsDead)
                        {
                            buddy.IsDown.Value = true;
                        }
                        else
                        {
                            buddy.SetSpineAnimatorState(SpineAnimatorState.BattleDamage);
                        }
                    }).AddTo(OnStateDisposable);
                }
            }
            //スキルの消費SPが足りないメッセージ
            if (skillBuddy.CurrentSp.Value < skill.UseSp)
            {
                // Not enough SP: shows the message popup and clears the wait and standby flags,
                // then returns to BattleFlow after one second without spending SP or starting
                // recast.
                var effectPoint = skillUser.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
                var effectUI = BattleEffectUI.Create(effectPoint);
                effectUI.Set(WordManager.GetWord("battle_message_less_sp"), Color.white, isCounter: false);
                skillBuddy.SetBattleEffect(effectUI, null);
                QuestManager.Instance.StartCoroutine(skillBuddy.PlayBattleEffect());

                skill.IsWait.Value = false;
                skillBuddy.IsSkillStandby.Value = false;

                // An enemy user also resets its skill so that it does not stay cast.
                if (skillBuddy is EnemyBuddy)
                {
                    var enemy = (EnemyBuddy)skillBuddy;
                    enemy.ResetSkill();
                }
                yield return new WaitForSeconds(1.0f);
                this.model.TransitionState(QuestState.BattleFlow);
                yield break;
            }
            //エフェクトの発動確率にかかる際
            if (skill.Category == SkillCategory.NormalAttack && (bool)skillBuddy.StatusAilment[StatusAilmentType.Paralysis].Value && UnityEngine.Random.Range(0, 2) % 2 == 0)
            {
                // Random.Range(0, 2) returns 0 or 1, so a paralysed normal attack fails half the
                // time. The gauge resets, the paralysis sub-effect plays at the effect bone, and
                // the state moves on when the damage animation observable emits.
                skillBuddy.ResetBattleGauge();
                var effectPoint = skillUser.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
                var effectUI = SkillEffect.CreateSubEffect(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Paralysis), skillUser.transform, skillUser);
                effectUI.transform.position = effectPoint;

                skillBuddy.SetBattleEffect(null, effectUI);
                QuestManager.Instance.StartCoroutine(skillBuddy.PlayBattleEffect());
                skillBuddy.SetSpineAnimatorStateObservable(SpineAnimatorState.BattleDamage).Subscribe(_ =>
                {
                    this.model.TransitionState(QuestState.BattleFlow);
                }).AddTo(OnStateDisposable);
                yield break;
            }
            // Effects are built per key, and null entries are dropped when flattening, so targets
            // come only from real effects.
            var statusEffects = StatusEffectCreator.CreateSkill(skill, skillUser, false);

            var applyEffects = statusEffects.SelectMany(e => e.Value).Where(e => e != null).ToList();
            var targets = applyEffects.Select(e => e.Target);

            // No target: unlike the SP-shortage path, the skill still costs SP and starts recast,
            // and an empty popup is shown; an enemy user also drops to 0 SP.
            if (targets.Any() == false)
            {
                var effectPoint = skillUser.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
                var effectUI = BattleEffectUI.Create(effectPoint);
                effectUI.Set(isCounter: false);
                skillBuddy.SetBattleEffect(effectUI, null);
                QuestManager.Instance.StartCoroutine(skillBuddy.PlayBattleEffect());
                skillBuddy.SpDamage(skill.UseSp);
                skill.Recast();

                skill.IsWait.Value = false;
                skillBuddy.IsSkillStandby.Value = false;

                if (skillBuddy is EnemyBuddy)
                {
                    var enemy = (EnemyBuddy)skillBuddy;
                    enemy.SetSp(0);
                    enemy.ResetSkill();
                }
                yield return new WaitForSeconds(1.0f);
                this.model.TransitionState(QuestState.BattleFlow);
                // The HUD is turned back on here because a burst hid it before its cut-in, and
                // this path ends before the finish handler could restore it.
                this.SetActiveUI(true);
                yield break;
            }
            // Bursts hide the HUD and wait for the user's cut-in before any effect starts.
            if (skill.Category == SkillCategory.JallalioBurst)
            {
                SetActiveUI(false);
                yield return PlayCutIn(skillUser);
            }
            // The time scale is saved before TimeManager.Reset runs for an unskipped burst, so the
            // finish handler can restore it.
            var timeScale = TimeManager.Instance.TimeScale;
            // Runs when the skill effect finishes, or at once when a burst is skipped. For bursts
            // it undoes the burst presentation: the animator flag, time scale, actor transforms,
            // hidden actors and the stage object.
            queueItem.OnFinish += (() =>
            {
                if (skill.IsJallalioBurst)
                {
                    SetActiveUI(true);
                    //キャラクターのアニメーション再生を終了
                    foreach (var actor in targets)
                    {
                        actor.SpineAnimator.SetBool(Constants.SPINE_ANIMATOR_PARAM_IN_JALLALIO_BURST, false);
                    }
                    TimeManager.Instance.TimeScale = timeScale;
                    //キャラクターをリセット
                    ActorManager.Instance.AllActor.ForEach(actor =>
                    {
                        ResetActor(actor);
                    });
                    // After a skip, actors have just been reset, so each effect popup is moved
                    // back to its target's effect bone.
                    if (isSkip == true)
                    {
                        //背景とスキル演出用カメラを非アクティブ化して、通常カメラを表示
                        SkillEffectManager.Instance.SetActivateCamera(SkillEffect.CameraType.Battle);
                        // スキップされた時の位置補正
                        foreach (var effectList in statusEffects.Values)
                        {
                            foreach (var effect in effectList)
                            {
                                if (effect.BattleEffectUI != null)
                                {
                                    var effectPoint = effect.Target.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
                                    effect.BattleEffectUI.SetPosition(effectPoint);
                                }
                            }
                        }
                    }
                    SetActiveNotTarget(true, targets);
                    this.model.CurrentStage.gameObject.SetActive(true);
                }
            });
            // Spends SP and records score events. It either finishes at once for a skipped burst
            // or spawns the effect whose finish sets isSkillFinish; isSkip is known after this
            // call, which the burst branch below depends on.
            ExecuteSkillEffect(skill, skillUser, onExecute: queueItem.OnExecute, onFinish: queueItem.OnFinish, statusEffects: statusEffects);
            // Dark on a non-burst skill adds only a visual sub-effect here.
            if (skill.IsJallalioBurst == false && (bool)skillBuddy.StatusAilment[StatusAilmentType.Dark].Value)
            {
                var effectPoint = skillUser.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
                var effectUI = SkillEffect.CreateSubEffect(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Dark), skillUser.transform, skillUser);
                effectUI.transform.position = effectPoint;

                skillBuddy.SetBattleEffect(null, effectUI);
                QuestManager.Instance.StartCoroutine(skillBuddy.PlayBattleEffect());
            }
            // Normal attacks show no skill name.
            if (skill.Category != SkillCategory.NormalAttack)
            {
                this.ShowSkillName(skill.Skill.name);
            }
            // Unskipped burst: targets enter the burst animation, time is reset, every non-target
            // and the HUD are hidden, and the skip button appears except in the tutorial.
            if (skill.IsJallalioBurst)
            {
                if (!isSkip)
                {
                    inJallalioBurst = true;
                    foreach (var actor in targets)
                    {
                        actor.SpineAnimator.SetBool(Constants.SPINE_ANIMATOR_PARAM_IN_JALLALIO_BURST, true);
                    }
                    TimeManager.Instance.Reset();

                    SetActiveNotTarget(false, targets);
                    SetActiveUI(false);

                    this.model.CurrentStage.gameObject.SetActive(false);
                    QuestJallalioBurstUI jallalioBurstUI = battleUI.JallalioBurstUI;
                    jallalioBurstUI.gameObject.SetActive(true);
                    jallalioBurstUI.SetActiveTotalNumber(false);

                    jallalioBurstUI.SkipJallalioBurstButton.gameObject.SetActive(!this.model.IsTutorial);
                }
            }
            else
            {
                SetActiveUI(true);
            }
            // Motion override is off while the skill plays and back on afterwards; the user's
            // depth offset is swapped for the skill offset and restored once the effect ends.
            skillBuddy.IsOverrideMotion = false;

            var depth = skillUser.Depth.CurrentOffset;
            skillUser.Depth.SetSkillOffset();

            // Waits frame by frame until ExecuteSkillEffect's finish path sets isSkillFinish.
            while (this.isSkillFinish == false)
            {
                yield return null;
            }

            skillBuddy.IsOverrideMotion = true;
            skillUser.Depth.SetOffset(depth);
                //カットイン非アクティブ化
            OverlayEffectManager.Instance.SkillCutIn.SetActive(false);


            // Marks the dead buddies as down once the effect has ended.
            foreach (var buddy in ActorManager.Instance.AllBuddy)
            {
                if (buddy.IsAlive)
                {
                    continue;
                }
                if (buddy == skillBuddy)
                {
                    buddy.IsDown.Value = false;
                }
                buddy.IsDown.Value = true;
            }

            // SP recovery is based on damage summed per target.
            RecoverTargetSp(applyEffects);
            // The burst's summed damage is shown for FinishWaitTime, only when it is positive, and
            // the skip button is hidden. Clearing inJallalioBurst lets OnStateUpdate run again.
            if (skill.IsJallalioBurst)
            {
                var jallalioBurstUI = battleUI.JallalioBurstUI;
                jallalioBurstUI.gameObject.SetActive(true);
                jallalioBurstUI.SkipJallalioBurstButton.gameObject.SetActive(false);

                var totalDamage = GetTotalDamage(applyEffects);
                if (totalDamage > 0)
                {
                    jallalioBurstUI.SetActiveTotalNumber(true);
                    jallalioBurstUI.SetNumbser(totalDamage);
                    yield return new WaitForSeconds(jallalioBurstUI.FinishWaitTime);
                    jallalioBurstUI.SetActiveTotalNumber(false);
                    jallalioBurstUI.ClearNumber();
                }
                this.inJallalioBurst = false;
            }
            // Example: 5 enemies alive before and 2 after gives a kill count of 3.
            var killCount = enemyCount - ActorManager.Instance.EnemyActors.Alives.Count;
            ScoreEvent.Instance.SetKillSameTimeCount(killCount);

            // 敵がスキルを使用したタイミングのアドベンチャーを再生
            yield return LoadAdvAtEnemyUseSkill(skillBuddy, skill.SkillId);
            // Item skills trigger no counters.
            if (skill.Category != SkillCategory.ItemSkill)
            {
                yield return ExecuteCounter(applyEffects, skillUser);
            }
            // With a delta time of 0, the warning gauge and enemy SP recovery in
            // BattleCyclePresenter add nothing; the call passes false for inBattleAction.
            UpdateStatus(0, (PassiveActiveFlag.Quest | PassiveActiveFlag.Wave | PassiveActiveFlag.Battle), false);
            // Counters can kill more buddies, so dead buddies are marked down again before
            // leaving.
            foreach (var buddy in ActorManager.Instance.AllBuddy)
            {
                if(buddy.IsDead)
                {
                    buddy.IsDown.Value = true;
                }
            }
            this.model.TransitionState(QuestState.BattleFlow);
        }

        /// <summary>
        /// Skips all per-frame work during an unskipped burst. Otherwise it runs the base update,
        /// grows the warning gauge and advances recast timers, and only the player's buddies get
        /// the recast timers.
        /// </summary>
        public override void OnStateUpdate()
        {
            if (inJallalioBurst)
            {
                return;
            }

            base.OnStateUpdate();

            var deltaTime = TimeEx.deltaTime;
            UpdateWarning(deltaTime);
            foreach (MyBuddy buddy in ActorManager.Instance.MyActors.Buddys.Values)
            {
                buddy.UpdateRecastTimer(deltaTime);
            }
        }

        /// <summary>
        /// Clears isSkillFinish, spends SP, records score events for the player's active skills and
        /// bursts, then calls onExecute. A skipped burst finishes at once: it calls onFinish,
        /// recasts, applies every effect with no performance and plays pending popups. Otherwise
        /// the spawned effect's OnFinish does the same finishing steps and releases the skip
        /// subscription.
        /// </summary>
        private void ExecuteSkillEffect(QuestSkillModel skill, Actor user, System.Action onExecute, System.Action onFinish,
            Dictionary<int, List<StatusEffect>> statusEffects)
        {
            this.isSkillFinish = false;

            if (skill.Category == SkillCategory.ItemSkill)
            {
                user.PlayVoice(Actor.VoiceType.BattleItem);
            }
            var buddy = user.Buddy;
            buddy.SpDamage(skill.UseSp);

            if (!user.IsEnemy)
            {
                var myActor = (MyActor)user;
                if (skill.Category == SkillCategory.ActiveSkill)
                {
                    ScoreEvent.Instance.SetUseActiveSkill(skill.SkillId);
                }
                else if (skill.Category == SkillCategory.JallalioBurst)
                {
                    var data = System.Tuple.Create(skill.SkillId, myActor.UnitId);
                    ScoreEvent.Instance.SetUseJallalioBurst(data);
                }
            }

            onExecute?.Invoke();
            if (skill.IsJallalioBurst)
            {
                // Skip state is decided per burst here, before the effect is created.
                this.isSkip = JallalioBurstPerformanceManager.Instance.IsSkipJallalioBurst(skill.PerformanceId);
                if (this.isSkip)
                {
                    onFinish?.Invoke();
                    skill.Recast();
                    this.isSkillFinish = true;
                    foreach (var effects in statusEffects.Values)
                    {
                        foreach (var effect in effects)
                        {
                            effect.ApplyPerformance(null);
                        }
                    }
                    foreach (var buddyData in ActorManager.Instance.AllBuddy)
                    {
                        if (buddyData.BattleEffects.Any())
                        {
                            QuestManager.Instance.StartCoroutine(buddyData.PlayBattleEffect());
                        }
                    }
                    return;
                }
            }
            // The aspect frame is switched on for bursts and switched off again in OnFinish.
            var skillEffect = user.CreateSkillEffect(skill.PerformanceId, statusEffects);
            if (skill.IsJallalioBurst)
            {
                SkillEffectManager.Instance.SetAspectFrame(true);
            }
            // The skip button forces the effect to its lifetime end, which fires OnFinish; the
            // subscription is made for every skill, but the button is only shown during unskipped
            // bursts.
            var skillFinishDisposable = view.BattleUI.JallalioBurstUI.SkipJallalioBurstButtonOnClickAsObservable.Subscribe(_ =>
            {
                skillEffect.ForceAnimationTimeToLifeTime();
                this.isSkip = true;
            });
            skillEffect.OnFinish += (e) =>
            {
                onFinish?.Invoke();
                skill.Recast();
                this.isSkillFinish = true;
                SkillEffectManager.Instance.SetAspectFrame(false);
                skillFinishDisposable.DisposeSafe();
            };
        }

        /// <summary>
        /// Collects, without duplicates, the living Counter-ailment targets that took damage from
        /// the opposite side. Each one counter-attacks the original skill user in turn, and each
        /// counter's effect must finish before the next starts; the loop stops once that user is
        /// dead.
        /// </summary>
        private IEnumerator ExecuteCounter(IEnumerable<StatusEffect> statusEffects, Actor target)
        {
            var counterUser = statusEffects
                .Where(e =>
                {
                    var buddy = e.Target.Buddy;
                    bool result = e.EffectType == EffectType.Damage;
                    result &= (bool)buddy.StatusAilment[StatusAilmentType.Counter].Value;
                    result &= buddy.IsAlive;
                    result &= (e.User.IsEnemy != e.Target.IsEnemy);
                    return result;
                })
                .Select(e => e.Target)
                .Distinct();
            var targetBuddy = target.Buddy;
            foreach (var user in counterUser)
            {
                if (targetBuddy.IsDead)
                {
                    break;
                }

                var skill = user.CounterSkill;

                var counterEffect = StatusEffectCreator.CreateCounter(skill, user, target);
                ExecuteSkillEffect(skill, user, null, null, counterEffect);
                this.ShowSkillName(skill.Skill.name);
                while (this.isSkillFinish == false)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Stopping the previous coroutine keeps its 2-second timer from hiding the newer name
        /// early.
        /// </summary>
        private void ShowSkillName(string skillName)
        {
            if (this.showSkillNameCoroutine != null)
            {
                QuestManager.Instance.StopCoroutine(showSkillNameCoroutine);
            }
            this.showSkillNameCoroutine = QuestManager.Instance.StartCoroutine(ShowSkillNameCore(skillName));
        }

        private IEnumerator ShowSkillNameCore(string skillName)
        {
            var skillNameUI = this.view.BattleUI.SkillNameUI;
            skillNameUI.gameObject.SetActive(true);
            skillNameUI.SetSkillName(skillName);
            yield return new WaitForSeconds(2.0f);
            skillNameUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// Targets are left untouched, hidden buddies are always deactivated, and every other buddy
        /// gets value.
        /// </summary>
        private void SetActiveNotTarget(bool value, IEnumerable<Actor> targets)
        {
            var targetBuddys = targets.Select(actor => actor.Buddy);
            foreach (var buddy in ActorManager.Instance.AllBuddy)
            {
                if (targetBuddys.Contains(buddy))
                {
                    continue;
                }
                if (buddy.IsHide)
                {
                    buddy.SetActive(false);
                    continue;
                }
                buddy.SetActive(value);
            }
        }

        /// <summary>
        /// Each Damage effect is cast to StatusEffectDamage and summed; damages of 100 and 250 give
        /// 350.
        /// </summary>
        private int GetTotalDamage(IEnumerable<StatusEffect> statusEffects)
        {
            return statusEffects.Where(e => e.EffectType == EffectType.Damage)
               .Select(e => (StatusEffectDamage)e)
               .Sum(e => e.Damage);
        }

        /// <summary>
        /// Damage is summed per target buddy, so each target recovers SP once, based on its total
        /// damage.
        /// </summary>
        private void RecoverTargetSp(IEnumerable<StatusEffect> statusEffects)
        {
            var totalDamageDictionary = new Dictionary<Buddy, int>();
            var damageEffects = statusEffects.Where(e => e.EffectType == EffectType.Damage);
            foreach (StatusEffectDamage effect in damageEffects)
            {
                var buddy = effect.TargetBuddy;
                if (totalDamageDictionary.ContainsKey(buddy))
                {
                    totalDamageDictionary[buddy] += effect.Damage;
                }
                else
                {
                    totalDamageDictionary.Add(buddy, effect.Damage);
                }
            }
            totalDamageDictionary.ForEach(kvp =>
            {
                RecoverTargetSp(kvp.Key, kvp.Value);
            });
        }

        /// <summary>
        /// Recovers 5 SP times 1, 3 or 5, depending on the damage's share of max HP: under 10%
        /// gives 5, under 50% gives 15, otherwise 25. Example: max HP 2000 makes percent 20, and
        /// 300 damage is at least 200 but under 1000, so the buddy gets 15 SP.
        /// </summary>
        private void RecoverTargetSp(Buddy buddy, int damage)
        {
            var recoverValue = 5;
            var magnification = 1;
            var percent = ((int)buddy.MaxHp.Value) / 100f;
            if (damage < percent * 10)
            {
                magnification = 1;
            }
            else if (damage < percent * 50)
            {
                magnification = 3;
            }
            else
            {
                magnification = 5;
            }
            buddy.SpRecover(recoverValue * magnification);
        }

        /// <summary>
        /// Restores the position, rotation, scale, sorting order and fill colour changed during a
        /// burst.
        /// </summary>
        private void ResetActor(Actor actor)
        {
            //奥行調整解除
            actor.InitSpineLocalPosition();
            actor.InitSpineLocalRotation();
            actor.SetSpineScale(Vector3.one);
            actor.OrderInLayer = 0;

            actor.SetFillColor(Color.clear);
        }

        /// <summary>
        /// Plays, in priority order, each adventure not yet played that is set for enemy skill use
        /// in the current wave. Its position must match the buddy's PositionIndex.x and its skill
        /// id must match; each one is marked after playing so it runs only once.
        /// </summary>
        private IEnumerator LoadAdvAtEnemyUseSkill(Buddy enemy, int skillId)
        {
            var advModels = this.model.QuestAdvModels
                .Where(adv => adv.SituationType == AdvSituationType.EnemyUseSkill)
                .Where(adv => adv.QuestAdv.situation_val_1 == this.model.Wave.Current.wave_id)
                .OrderBy(adv => adv.QuestAdv.priority);
            // 再生要求のあるアドベンチャーがあったら順番に再生していく
            foreach (var adv in advModels)
            {
                if (adv.AlreadyPlaying)
                {
                    // 再生済み
                    continue;
                }

                // スキル対象の敵と位置が一致しているか
                var positionId = adv.QuestAdv.situation_val_2;
                if (positionId != enemy.PositionIndex.x)
                {
                    continue;
                }
                // スキルが一致しているか
                if (skillId != adv.QuestAdv.situation_val_3)
                {
                    continue;
                }
                yield return LoadAdv(adv.QuestAdv.script_file);
                adv.AlreadyPlaying = true;
            }
        }

        /// <summary>
        /// Enemies use the enemy cut-in keyed by model id. Player units use their unit skill's
        /// cut-in image and type, and only type 2 also plays the cut-in voice.
        /// </summary>
        private IEnumerator PlayCutIn(Actor user)
        {
            if (user.IsEnemy)
            {
                var actor = (EnemyActor)user;
                var cutIn = OverlayEffectManager.Instance.EnemySkillCutIn;
                cutIn.Set(actor.EnemyModelId);
                yield return cutIn.PlayAsCoroutine();
            }
            else
            {
                var actor = (MyActor)user;
                var skill = actor.UnitModel.UnitSkill;
                var cutIn = OverlayEffectManager.Instance.SkillCutIn;
                cutIn.Set(skill.skill_cutin_image_id, skill.skill_cutin_type);
                if (skill.skill_cutin_type == 2)
                {
                    user.PlayVoice(Actor.VoiceType.SkillCutIn);
                }
                yield return cutIn.PlayAsCoroutine();
            }
        }

        /// <summary>
        /// The selection UI is toggled only while an enemy is selected. Showing sets the vignette
        /// to the current warning level, and hiding sets it to 0.
        /// </summary>
        private void SetActiveUI(bool value)
        {
            this.view.HeaderUI.gameObject.SetActive(value);
            this.view.FooterUI.SetActive(value);
            this.view.ItemUI.SetActive(value);
            this.view.BattleUI.SetActiveEnemyHpGauge(value);
            this.view.BattleUI.TimeLineUI.gameObject.SetActive(value);
            if (ActorManager.Instance.EnemyActors.Selected.Value != null)
            {
                this.view.BattleUI.BattleSelectUI.gameObject.SetActive(value);
            }
            var warningLv = 0;
            if (value)
            {
                warningLv = (int)this.model.WarningModel.WarningLv.Value;
            }
            this.view.HeaderUI.WarningUI.SetWarningVignette(warningLv);
        }
    }
}
