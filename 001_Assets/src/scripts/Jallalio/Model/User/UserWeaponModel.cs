/*
 * Wraps one weapon a user owns, pairing its server record with master data, and derives equip
 * state, lock state, extra skills and bonus stats from the shared LocalUser store. Statuses and
 * Skills are looked up again by user_weapon_id on every access, so the display and parameter
 * methods read the store's current entries. GetAddStatus combines base stats, the weapon's own
 * stats and the status bonuses built by AddParameter and RateParameter.
 */
using System.Collections.Generic;
using Spy.Common;
using UnityEngine;
using System.Linq;
using System;
using Jallalio.Master;

namespace Jallalio.Model
{
    public class UserWeaponModel
    {
        public int user_weapon_id;
		public int obtainedTime;
        public Jallalio.Master.Weapon weapon;
        public Skill normalAttackSkill;
        public Parameter parameter;

        /// <summary>
        /// Builds a model from master data alone: user_weapon_id is 0, obtainedTime stays 0 and
        /// IsLock stays false.
        /// </summary>
        public UserWeaponModel(int weaponId)
        {
            user_weapon_id = 0;
            weapon = Jallalio.Master.Weapon.Get(weaponId);
			normalAttackSkill = Jallalio.Master.Skill.Get(weapon.normal_attack_id);
			parameter = new Parameter(weapon);
        }

        public UserWeaponModel(TUserWeapon userWeapon)
        {
            user_weapon_id = userWeapon.UserWeaponId;
            weapon = Jallalio.Master.Weapon.Get(userWeapon.WeaponId);
			normalAttackSkill = Jallalio.Master.Skill.Get(weapon.normal_attack_id);
			obtainedTime = userWeapon.ObtainedTime;
			parameter = new Parameter(weapon);
            // Lock state is set through Update so that later server refreshes apply the same rule.
            Update(userWeapon);
        }

		public bool IsLock { get; private set; }

		public bool IsDefault
		{
			get
            {
                return weapon.IsDefault;
            }
		}

		/// <summary>
		/// True when any value in UnitWeaponList equals this weapon's user_weapon_id.
		/// </summary>
		public bool IsEquip
		{
			get
			{
				var result = LocalUser.Instance.UnitWeaponList.Values.Where(id => id == user_weapon_id);
				return !result.IsNullOrNotAny();
			}
		}

		public IEnumerable<UserWeaponStatusModel> Statuses
		{
			get
			{
				return LocalUser.Instance.FindWeaponStatus(user_weapon_id);
			}
		}

		public IEnumerable<UserWeaponSkillModel> Skills
		{
			get
			{
				return LocalUser.Instance.FindWeaponSkill(user_weapon_id);
			}
		}

		/// <summary>
		/// 武器更新
		/// </summary>
		/// <param name="userWeapon">User weapon.</param>
		public void Update(TUserWeapon userWeapon) 
		{
			this.IsLock = (userWeapon.LockFlag == 1);
		}

		/// <summary>
		/// 武器スキル表示用データ作成
		/// </summary>
		public IEnumerable<DispWeaponSkillModel> GetWeaponSkillDisps()
		{
			IEnumerable<DispWeaponSkillModel> result = null;

			// Skills and Statuses re-query LocalUser each time they are read. Select is deferred,
			// so the missing-master exception is thrown when the sequence is enumerated, not here.
			if (!Skills.IsNullOrNotAny())
            {
                result = Skills.Select(userSkill =>
                {
                    var addSkill = WeaponSkillDisp.Get(userSkill.disp_skill_id);
                    if (addSkill != null)
                    {
                        return new DispWeaponSkillModel(addSkill.icon_id, addSkill.name, addSkill.description, addSkill.rarity);
                    }
                    throw new Exception(string.Format("disp_skill_id = {0} に対応するmasterがない",userSkill.disp_skill_id));
                });
            }

            if (!Statuses.IsNullOrNotAny())
            {
                var statusResult = Statuses.Select(status =>
                {
                    var addSkill = WeaponSkillDisp.Get(status.disp_skill_id);
                    if (addSkill != null)
                    {
                        return new DispWeaponSkillModel(addSkill.icon_id, addSkill.name, addSkill.description, addSkill.rarity, status);
                    }
                    throw new Exception(string.Format("disp_skill_id = {0} に対応するmasterがない", status.disp_skill_id));
                });
                // ConcatSafe is used because result is still null when the weapon has no skills.
                result = result.ConcatSafe(statusResult);
            }

            // Returns null rather than an empty sequence when there is nothing to show, so callers
            // must check for it. Otherwise entries run from highest rarity down.
            if (result.IsNullOrNotAny())
            {
                return null;
            }
            return result.OrderByDescending(skill => skill.rarity);
		}

		/// <summary>
		/// Rate bonuses are computed from baseParameter alone, so the weapon's own parameter, added
		/// first, is not scaled by them; flat status bonuses are added last.
		/// </summary>
		public Parameter GetAddStatus(Parameter baseParameter)
		{
			var result = new Parameter();
			result.Add(baseParameter);
			result.Add(parameter);

            // With no bonus statuses the result is just the base stats plus the weapon's stats.
            if (Statuses.IsNullOrNotAny())
            {
                return result;
            }

            var addStatus = AddParameter(baseParameter);

            var rateStatus = RateParameter(baseParameter);

            result.Add(rateStatus);
            result.Add(addStatus);

            return result;
        }

        /// <summary>
        /// 加算ステータス
        /// </summary>
        public Parameter AddParameter(Parameter baseParameter)
        {
            var addParameter = new Parameter();
            if (Statuses.IsNullOrNotAny())
            {
                return addParameter;
            }

            Statuses.ForEach(status =>
            {
                addParameter.Add(status.AddParameter);
            });

            return addParameter;
        }

        /// <summary>
        /// 乗算ステータス
        /// </summary>
        public Parameter RateParameter(Parameter baseParameter)
        {
            if (Statuses.IsNullOrNotAny())
            {
                return new Parameter();
            }

            // Rates from every status are summed into one RateParameter, which is then applied
            // once to baseParameter.
            var rateInfo = new RateParameter();
            Statuses.ForEach(status =>
            {
                rateInfo.Add(status.RateParameter);
            });


            return baseParameter.CalcRateValue(rateInfo);
        }
    }
}
