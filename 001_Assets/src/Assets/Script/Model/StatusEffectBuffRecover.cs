/*
 * Removes buffs. Apply finishes each buff effect on the target's buddy whose Effect.Target matches
 * this one, skipping those from friend and passive skills. Without an ApplyPerformance override,
 * the visuals step only starts this effect's timers.
 */
using System.Linq;
using Jallalio.Quest.Model;
using UniRx;

namespace Jallalio.Quest
{
	/// <summary>
	/// バフ解除。
	/// </summary>
	public class StatusEffectBuffRecover : StatusEffect
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public StatusEffectBuffRecover(Master.Skill skill, EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category) : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category)
		{ }

		/// <summary>
		/// エフェクト処理。
		/// </summary>
		public override void Apply()
		{
			targetBuddy.StatusEffects
				.Where(e =>
			{
				if (e.EffectType != EffectType.Buff) { return false; }
				if (e.Category == SkillCategory.FriendSkill) { return false; }
				if (e.Category == SkillCategory.PassiveSkill) { return false; }
				// A target of 999 matches every buff that passed the category checks.
				if (Effect.Target == 999)
				{
					return true;
				}
				if (e.Effect.Target != Effect.Target)
				{
					return false;
				}

				return true;
			})
			.ForEach(e => { e.Finish(); });
		}
	}
}
