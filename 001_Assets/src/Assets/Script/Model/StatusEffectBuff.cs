/*
 * Adds an amount to targetBuddy.Buff at the index Effect.Target. CalcBuffValue fixes the amount at
 * Enter, Apply adds it on entry and on each interval tick, and Exit subtracts it once.
 */
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UnityEngine;

namespace Jallalio.Quest.Model
{
	/// <summary>
	/// バフ。
	/// </summary>
	public class StatusEffectBuff : StatusEffect
	{
		/// <summary>バフの効果値</summary>
		private int buffValue;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public StatusEffectBuff(Master.Skill skill, EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category) : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category)
		{ }

		/// <summary>
		/// 開始時処理。
		/// </summary>
		public override void Enter()
		{
			// The value must be computed before base.Enter, because base.Enter calls Apply, which
			// adds buffValue.
			CalcBuffValue();
			base.Enter();
		}

		/// <summary>
		/// 終了時処理。
		/// </summary>
		public override void Exit()
		{
			AddBuff(-buffValue);
			base.Exit();
		}

		/// <summary>
		/// エフェクト処理。
		/// </summary>
		public override void Apply()
		{
			if (targetBuddy.IsDead)
			{
				// Finish only emits, so the buff is still added for a dead target.
				Finish();
			}
			AddBuff(buffValue);
		}

		/// <summary>
		/// 戦闘中の演出。
		/// </summary>
		public override void ApplyPerformance(SkillEffectBattleEvent e = null)
		{
			if (targetBuddy.IsDead)
			{
				return;
			}

			base.ApplyPerformance(e);
			// Effect.Target, cast to ParameterType, names the stat that is shown in the label.
			ParameterType targetType = (ParameterType)Effect.Target;
			BattleEffectUI buddyEffectUI = CreateEffectUI(e);
			SkillEffect skillEffect = CreateEffect(Constants.BATTLE_EFFECT_NAME_BUFF, e);
			if (IsSuccess)
			{
				buddyEffectUI.Set((targetType.GetString() + WordManager.GetWord("buff")),
					 new Color(255.0f / 255.0f, 160.0f / 255.0f, 160.0f / 255.0f), IsCounter);
			}
			else
			{
				buddyEffectUI.Set(false);
			}

			targetBuddy.SetBattleEffect(buddyEffectUI, skillEffect);
		}

		/// <summary>
		/// バフの効果値計算
		/// </summary>
		private void CalcBuffValue()
		{
			switch (ValueType)
			{
				case EffectValueType.Fixed:
					// A fixed value is used as it stands and skips the percentage step below.
					buffValue = Effect.Value;
					return;

				case EffectValueType.UserStatus:
					// Example: a base status of 200 with Effect.Value 15 gives 200 × 15 / 100 =
					// 30, and integer division drops any fraction.
					buffValue = StatusEffectUtility.GetBaseStatus(user, Effect.Status);
					break;

				case EffectValueType.TargetStatus:
					buffValue = StatusEffectUtility.GetBaseStatus(target, Effect.Status);
					break;

				default:
					// For an unknown type, buffValue keeps its earlier value (0 on the first call)
					// before scaling.
					Debug.LogError($"buff_type{Effect.Type}は定義されていません");
					break;
			}
			buffValue = (buffValue * Effect.Value) / 100;
		}

		/// <summary>
		/// バフ値加算
		/// </summary>
		/// <param name="value"></param>
		private void AddBuff(int value)
		{
			// The same index is used for the add in Apply and for the subtraction in Exit.
			targetBuddy.Buff[Effect.Target] += value;
		}
	}
}
