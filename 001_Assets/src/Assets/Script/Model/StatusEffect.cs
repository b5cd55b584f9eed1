/*
 * Models one timed effect that a user actor puts on a target and the target's buddy. Subclasses
 * override Apply for the state change and ApplyPerformance for the visuals. Enter runs Apply once
 * and, when IsApplyEnable is set, ApplyPerformance, whose base sets isEnable. Only after that does
 * Update advance the two timers, re-run both methods on each elapsed interval and emit on OnFinish
 * once the total time is reached. Finish only emits on that stream, while Exit disposes it
 * together with OnFinishDisposable. CreateEffect and CreateEffectUI place their visuals either at
 * a battle event's main unit or at the target's effect bone.
 */
using Jallalio.Master;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using System;
using UniRx; using Unit = UniRx.Unit;
using UniRx.Triggers;
using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// ステータスエフェクト.
	/// </summary>
	public class StatusEffect : IDisposable
	{
		/// <summary>エフェクトデータ。</summary>
		private EffectModel effect;
		/// <summary>終了通知。</summary>
		private Subject<Unit> onFinish { get; } = new Subject<Unit>();
		/// <summary>ターゲット。</summary>
		protected Actor target;
		/// <summary>ターゲットのバディー。</summary>
		protected Buddy targetBuddy;
		/// <summary>効果を与えたキャラ。</summary>
		protected Actor user;
		/// <summary>当たり帽があるエフェクト。</summary>
		protected SkillEffect battleEffect;
		/// <summary>効果UI。</summary>
		protected BattleEffectUI battleEffectUI;
		/// <summary>エフェクトを適用開始したかどうか。</summary>
		protected bool isEnable;
		/// <summary>アクティブ時間（全体）。</summary>
		protected float activeTimer;
		/// <summary>アクティブ時間（個別）。</summary>
		protected float intervalTimer;

		/// <summary>
		/// 終了時コールバックDisposable。毎回コールバックを仕掛けない時に使用
		/// </summary>
		public CompositeDisposable OnFinishDisposable { get; } = new CompositeDisposable();

		/// <summary>
		/// デフォルトコンストラクタ
		/// エフェクトデータの作成が楽になるように
		/// </summary>
		public StatusEffect()
		{ }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public StatusEffect(Master.Skill skill, EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
		{
			Skill = skill;
			this.effect = effect;
			IsSuccess = isSuccess;
			IsCritical = isCritical;
			this.target = target;
			this.user = user;
			IsApplyEnable = isApplyEnable;
			Category = category;

			// The buddy is cached once here and used by subclasses from then on, so target must be
			// non-null at construction or this line throws.
			targetBuddy = target.Buddy;
		}

		/// <summary>
		/// エフェクトに関わってきたSkillのインスタンス
		/// </summary>
		public Master.Skill Skill { get; private set; }

		/// <summary>
		/// エフェクト。
		/// </summary>
		public EffectModel Effect
		{
			get
			{
				// The field is filled with an all-ones model only when no effect was supplied, as
				// with the parameterless constructor. EffectType, ValueType and IsFinish read the
				// field directly, so on such an instance they see a model only after this getter
				// has run once.
				if (effect == null)
				{
					effect = new EffectModel
					(
						type: 1,
						value: 1,
						status: 1,
						target: 1,
						effectId: 1,
						effectType: 1,
						activeTime: 1,
						activeInterval: 1,
						successPer: 1
					);
				}
				return effect;
			}
		}

		/// <summary>
		/// ターゲット。
		/// </summary>
		public Actor Target
		{
			get
			{
				return target;
			}
		}

		/// <summary>
		/// ターゲットのバディー。
		/// </summary>
		public Buddy TargetBuddy
		{
			get
			{
				return targetBuddy;
			}
		}

		/// <summary>
		/// 効果を与えた側。
		/// </summary>
		public Actor User
		{
			get
			{
				return user;
			}
		}

		/// <summary>
		/// スキルエフェクト。
		/// </summary>
		public SkillEffect BattleEffect
		{
			get
			{
				return battleEffect;
			}
		}

		/// <summary>
		/// 効果UI
		/// </summary>
		public BattleEffectUI BattleEffectUI
		{
			get
			{
				return battleEffectUI;
			}
		}

		/// <summary>
		/// 効果の成否
		/// </summary>
		public bool IsSuccess { get; private set; }

		/// <summary>
		/// 効果がクリティカルヒットしたか
		/// </summary>
		public bool IsCritical { get; private set; }

		/// <summary>
		/// エフェクトがカウンターで発生したかどうか
		/// </summary>
		public bool IsCounter
		{
			get
			{
				// A counter is recognised only by the category passed to the constructor.
				return Category == SkillCategory.CounterSkill;
			}
		}

		/// <summary>
		/// ターゲットにエフェクトを適用するかどうかの判定
		/// </summary>
		protected bool IsApplyEnable { get; private set; }

		/// <summary>
		/// スキルカテゴリー情報
		/// </summary>
		public SkillCategory Category { get; private set; }

		/// <summary>
		/// 効果タイプ
		/// </summary>
		public EffectType EffectType
		{
			get
			{
				return effect.EffectType;
			}
		}

		/// <summary>
		/// 効果値タイプ。
		/// </summary>
		public EffectValueType ValueType
		{
			get
			{
				return (EffectValueType)effect.Type;
			}
		}

		/// <summary>
		/// アクティブ時間（全体）
		/// </summary>
		public float ActiveTimer
		{
			get
			{
				return activeTimer;
			}
		}

		/// <summary>
		/// アクティブ時間（個別）
		/// </summary>
		public float IntervalTimer
		{
			get
			{
				return intervalTimer;
			}
		}


		/// <summary>
		/// 終了時のコールバック。
		/// </summary>
		public IObservable<Unit> OnFinish
		{
			get
			{
				return onFinish;
			}
		}

		/// <summary>
		/// 一定間隔で効果が発生するかどうか
		/// </summary>
		public bool IsIntervalEffect
		{
			get
			{
				// An ActiveInterval of zero or less marks a one-shot effect that Update never
				// re-applies.
				return Effect.ActiveInterval > 0;
			}
		}

		/// <summary>
		/// エフェクトを発生させることのできるタイミングかどうか
		/// </summary>
		private bool IsApplicable
		{
			get
			{
				if (IsIntervalEffect == false)
				{
					return false;
				}

				// Example: with ActiveInterval 2.0, the tick becomes due on the first Update where
				// the accumulated intervalTimer reaches 2.0.
				return intervalTimer >= Effect.ActiveInterval;
			}
		}

		/// <summary>
		/// エフェクトの生存期間が切れたかどうか
		/// </summary>
		private bool IsFinish
		{
			get
			{
				return activeTimer >= effect.ActiveTime;
			}
		}

		/// <summary>
		/// 毎フレーム更新。
		/// </summary>
		/// <param name="deltaTime">デルタタイム。</param>
		/// <param name="inBattleAction">行動中かどうか</param>
		public void Update(float deltaTime, bool inBattleAction)
		{
			// The timers stay frozen until ApplyPerformance has run, so an effect entered with
			// IsApplyEnable false never ticks or expires here unless ApplyPerformance is called
			// from elsewhere.
			if (isEnable == false)
			{
				return;
			}

			// Both timers keep running during a battle action, so a tick or expiry that falls due
			// during the action fires on the first Update after it.
			activeTimer += deltaTime;
			intervalTimer += deltaTime;

			// While an action is in progress, both the periodic apply and the expiry check are
			// held back.
			if (inBattleAction)
			{
				return;
			}

			if (IsApplicable)
			{
				Apply();
				ApplyPerformance();
				// The timer is reset to zero rather than reduced by the interval, so any overshoot
				// is dropped. Example: with interval 1.0 and an action that lasts until the timer
				// reads 1.7, one tick fires and counting restarts at 0.
				intervalTimer = 0;
			}

			// This check comes after the periodic apply, so a tick due on the same frame as expiry
			// still runs. Nothing here clears isEnable, so each later Update past the end emits
			// again.
			if (IsFinish)
			{
				Finish();
			}
		}

		/// <summary>
		/// 強制終了
		/// </summary>
		public void Finish()
		{
			// Finish only emits the notification; undoing the effect happens in Exit.
			onFinish.OnNext(Unit.Default);
		}

		/// <summary>
		/// エフェクト処理をする
		/// </summary>
		public virtual void Apply()
		{ }

		/// <summary>
		/// 演出をする
		/// </summary>
		public virtual void ApplyPerformance(SkillEffectBattleEvent e = null)
		{
			// Subclasses call this base to start the timers.
			isEnable = true;
		}

		/// <summary>
		/// 当たり判定に合わせてエフェクト発生
		/// </summary>
		/// <param name="e"></param>
		public virtual bool IsBattlePerformance(SkillEffectBattleEvent e)
		{
			// This returns true only for a self-targeted effect whose event is a Battle process
			// with a main unit. In every other case the visuals are placed on the target's bone.
			if (e == null)
			{
				return false;
			}
			if (user != target)
			{
				return false;
			}
			if (e.EffectProcess != SkillEffectBattleEvent.EffectProcessType.Battle)
			{
				return false;
			}
			if (e.Effect.MainUnit == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// エフェクト生成
		/// </summary>
		/// <param name="effectName"></param>
		/// <returns></returns>
		protected SkillEffect CreateEffect(string effectName, SkillEffectBattleEvent e)
		{
			// Each call replaces the stored battleEffect with the new one.
			battleEffect = SkillEffect.CreateSubEffect(effectName, QuestNodeManager.Instance.BattleEffectParent, user);

			if (IsBattlePerformance(e))
			{
				battleEffect.transform.position = e.Effect.MainUnit.EffectPoint;

				// The per-frame follow subscription is tied to the effect's GameObject, so it ends
				// when that object is destroyed.
				battleEffect.UpdateAsObservable()
					.Subscribe(updateHandler =>
						{
							if (e == null)
							{
								return;
							}
							battleEffect.transform.position = e.Effect.MainUnit.EffectPoint;
						}
					)
					.AddTo(battleEffect.gameObject);
			}
			else
			{
				// The effect is placed at once and then re-placed every frame so that it follows
				// the target's animated bone.
				battleEffect.transform.position = target.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
				battleEffect.UpdateAsObservable()
					.Subscribe(updateHandler =>
						{
							battleEffect.transform.position = target.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
						}
					)
					.AddTo(battleEffect.gameObject);
			}
			// The effect is returned inactive, so it stays hidden until something enables it.
			battleEffect.gameObject.SetActive(false);
			return battleEffect;
		}

		/// <summary>
		/// 戦闘パネル上の効果表示演出するUIを生成
		/// </summary>
		/// <returns></returns>
		protected BattleEffectUI CreateEffectUI(SkillEffectBattleEvent e)
		{
			// Unlike CreateEffect, this takes the position once, so the UI does not follow the
			// unit afterwards.
			Vector3 point = Vector3.zero;
			if (IsBattlePerformance(e))
			{
				point = e.Effect.MainUnit.EffectPoint;
			}
			else
			{
				point = target.GetBoneWorldPosition(Constants.SPINE_BORN_EFFECT_POINT);
			}

			battleEffectUI = BattleEffectUI.Create(point);
			// A null Skill makes this expression null, which is not equal to 1, so the UI keeps
			// its normal speed.
			if (Skill?.is_jallalio_burst == 1)
			{
				battleEffectUI.SetSpeed(battleEffectUI.AnimationSpeedInJallalioBurst);
			}
			return battleEffectUI;
		}

		/// <summary>
		/// 開始時処理
		/// </summary>
		public virtual void Enter()
		{
			// Apply always runs on entry, while the visuals and the timer start depend on
			// IsApplyEnable.
			Apply();
			if (IsApplyEnable)
			{
				ApplyPerformance();
			}
		}

		/// <summary>
		/// 終了時処理.
		/// </summary>
		public virtual void Exit()
		{
			// Subclasses undo their state before they call this, because it disposes the finish
			// stream.
			Dispose();
		}

		/// <summary>
		/// エフェクトの成否を上書き設定
		/// </summary>
		/// <param name="isSuccess"></param>
		/// <param name="isCritical"></param>
		public void Override(bool isSuccess, bool isCritical)
		{
			// The new flags take effect in the next ApplyPerformance, which chooses its label from
			// IsSuccess.
			this.IsSuccess = isSuccess;
			this.IsCritical = isCritical;
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			onFinish.DisposeSafe();
			OnFinishDisposable.DisposeSafe();
		}
	}
}
