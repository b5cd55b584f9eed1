/*
 * Cures ailments. Apply finishes each ailment effect on the target's buddy whose Effect.Type
 * matches this one, skipping those from friend and passive skills. ApplyPerformance plays a
 * recovery effect without a text UI.
 */
using Jallalio.Master;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// ステータス異常回復。
	/// </summary>
	public class StatusEffectAilmentRecover : StatusEffect
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public StatusEffectAilmentRecover(Master.Skill skill, EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category) : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category)
		{ }

		/// <summary>
		/// エフェクト処理。
		/// </summary>
		public override void Apply()
		{
			// Finish only emits on each matching effect, so their removal depends on whoever
			// subscribes to OnFinish.
			targetBuddy.StatusEffects
				.Where(e =>
				{
					if (e.EffectType != EffectType.StatusAilment) { return false; }
					if (e.Category == SkillCategory.FriendSkill) { return false; }
					if (e.Category == SkillCategory.PassiveSkill) { return false; }
					// A type of 999 matches every ailment that passed the category checks.
					if (Effect.Type == 999)
					{
						return true;
					}

					if (e.Effect.Type != Effect.Type)
					{ return false; }

					return true;
				})
				.ForEach(e => { e.Finish(); });
		}

		/// <summary>
		/// 戦闘中の演出。
		/// </summary>
		public override void ApplyPerformance(SkillEffectBattleEvent e = null)
		{
			// The base call comes first and starts this effect's timers before the recovery visual
			// is created.
			base.ApplyPerformance(e);
			SkillEffect skillEffect = CreateEffect(Constants.BATTLE_EFFECT_NAME_RECOVERY, e);
			targetBuddy.SetBattleEffect(null, skillEffect);
		}
	}
}
