/*
 * Sets a status-ailment flag on the target's buddy, at the index Effect.Type, while the effect
 * lasts and clears it on Exit. When the buddy already has that ailment at Enter, exist is set and
 * the effect finishes at once. Apply, ApplyPerformance and Exit then do nothing, so the flag is
 * left to the effect that set it.
 */
using System;
using Jallalio.Master;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// ステータスエフェクト。
	/// 状態異常を付与する
	/// </summary>
	public class StatusEffectAilment : StatusEffect
	{
		/// <summary>
		/// True when the ailment was already present at Enter.
		/// </summary>
		protected bool exist;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public StatusEffectAilment(Master.Skill skill, EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category) : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category)
		{
		}

		/// <summary>
		/// 開始時処理
		/// </summary>
		public override void Enter()
		{
			// This is read once on entry, and every later method trusts the cached value.
			exist = targetBuddy.StatusAilment[Effect.Type].Value;
			if (exist)
			{
				Finish();
				return;
			}

			base.Enter();
		}

		/// <summary>
		/// エフェクト処理
		/// </summary>
		public override void Apply()
		{
			if (targetBuddy.IsDead)
			{
				// Finish only emits, so execution goes on and the ailment is still set below.
				Finish();
			}

			if (exist) { return; }

			AddAilment(true);
		}

		/// <summary>
		/// 戦闘中の演出
		/// </summary>
		/// <param name="e"></param>
		public override void ApplyPerformance(SkillEffectBattleEvent e = null)
		{
			if (targetBuddy.IsDead)
			{
				return;
			}
			if (exist) { return; }

			// Effect.Type selects both the label text and the name of the sub-effect.
			StatusAilmentType expressionType = (StatusAilmentType)Effect.Type;
			BattleEffectUI buddyEffectUI = CreateEffectUI(e);
			if (IsSuccess)
			{
				buddyEffectUI.Set(expressionType.GetString(),
					 new Color(1, 1, 180.0f / 255.0f), IsCounter);
			}
			else
			{
				buddyEffectUI.Set(IsCounter);
			}

			SkillEffect skillEffect = null;
			var name = expressionType.GetAddEffectName();
			// When the ailment type has no effect name, null is passed to SetBattleEffect and only
			// the UI is shown.
			if (string.IsNullOrEmpty(name) == false)
			{
				skillEffect = CreateEffect(name, e);
			}

			targetBuddy.SetBattleEffect(buddyEffectUI, skillEffect);

			base.ApplyPerformance(e);
		}

		/// <summary>
		/// 終了時処理。
		/// </summary>
		public override void Exit()
		{
			// When the ailment already existed, base.Exit is skipped as well, so this instance is
			// not disposed here.
			if (exist) { return; }

			AddAilment(false);

			base.Exit();
		}

		/// <summary>
		/// 状態異常付与
		/// </summary>
		/// <param name="value"></param>
		public void AddAilment(bool value)
		{
			// The same Effect.Type index is used to set the flag and to clear it.
			targetBuddy.StatusAilment[Effect.Type].Value = value;
		}
	}
}
