/*
 * Turns one server status record, with up to three type/value pairs, into flat and percentage
 * bonuses for a weapon. Update copies the record, rebuilds AddParameter and RateParameter from
 * scratch, then routes each pair through SetParameter by type. UserWeaponModel sums these across
 * all statuses of a weapon, and CalcParameter applies one status to a parameter directly.
 */
using Spy.Common;

namespace Jallalio.Model
{
	public class UserWeaponStatusModel
    {
        public int pk_id;
        public int user_weapon_id;
        public int status_type_1;
        public int status_type_2;
        public int status_type_3;
        public int status_value_1;
        public int status_value_2;
        public int status_value_3;
        public int disp_skill_id;

        /// <summary>
        /// Divisor that turns an integer percent into a fraction.
        /// </summary>
        const float PERCENT_RATE = 100f;

		public UserWeaponStatusModel(TUserWeaponStatus userWeaponStatus)
        {
            Update(userWeaponStatus);
        }

		public string Name
		{
			get
			{
				return string.Empty;
			}
		}

		public string Descriptiion 
		{
			get
			{
				return string.Empty;
			}
		}

		public Parameter AddParameter { get; private set; }

		public RateParameter RateParameter { get; private set; }

        public void Update(TUserWeaponStatus userWeaponStatus)
        {
            pk_id = userWeaponStatus.Id;
            user_weapon_id = userWeaponStatus.UserWeaponId;
            status_type_1 = userWeaponStatus.StatusType1;
            status_type_2 = userWeaponStatus.StatusType2;
            status_type_3 = userWeaponStatus.StatusType3;
            status_value_1 = userWeaponStatus.StatusValue1;
            status_value_2 = userWeaponStatus.StatusValue2;
            status_value_3 = userWeaponStatus.StatusValue3;
			disp_skill_id = userWeaponStatus.DispSkillId;

			// Both bonus holders are recreated before the pairs are applied, so calling Update
			// again replaces the old bonuses instead of adding to them.
			AddParameter = Parameter.ZeroParameter();
			RateParameter = new RateParameter();

			SetParameter(status_type_1, status_value_1);
			SetParameter(status_type_2, status_value_2);
			SetParameter(status_type_3, status_value_3);
        }

		/// <summary>
		/// Rates are applied before the flat bonuses are added, so the flat amounts are not touched
		/// by the rate step.
		/// </summary>
		public void CalcParameter(ref Parameter parameter)
		{
			parameter.CalcRate(RateParameter);
			parameter.Add(AddParameter);
		}

		private void SetParameter(int status_type, int value)
		{
			// Fixed types add the raw value to AddParameter, and rate types add value / 100 to
			// RateParameter. None and any unlisted type leave both unchanged. Two slots with the
			// same type both pass through the same Add call.
			switch (status_type)
			{
				case (int)WeaponAddStatusType.None:
					break;
				case (int)WeaponAddStatusType.HP_FIXED:
					this.AddParameter.AddHP(value);
					break;
				case (int)WeaponAddStatusType.ATTACK_FIXED:
					this.AddParameter.AddAttack(value);
					break;
				case (int)WeaponAddStatusType.DEFENSE_FIXED:
					this.AddParameter.AddDefense(value);
					break;
				case (int)WeaponAddStatusType.SPEED_FIXED:
					this.AddParameter.AddSpeed(value);
					break;
				case (int)WeaponAddStatusType.SEARCH_FIXED:
					this.AddParameter.AddSearch(value);
					break;
				case (int)WeaponAddStatusType.CRITICAL_FIXED:
					this.AddParameter.AddCritical(value);
					break;
				case (int)WeaponAddStatusType.POISON_UP_FIXED:
					this.AddParameter.AddGivePoison(value);
					break;
				case (int)WeaponAddStatusType.PARALYSIS_UP_FIXED:
					this.AddParameter.AddGiveParalysis(value);
					break;
				case (int)WeaponAddStatusType.DARKNESS_UP_FIXED:
					this.AddParameter.AddGiveDark(value);
					break;
				case (int)WeaponAddStatusType.SKILL_LOCK_UP_FIXED:
					this.AddParameter.AddGiveLock(value);
					break;
				case (int)WeaponAddStatusType.POISON_RESIST_FIXED:
					this.AddParameter.AddResistPoison(value);
					break;
				case (int)WeaponAddStatusType.PARALYSIS_RESIST_FIXED:
					this.AddParameter.AddResistParalysis(value);
					break;
				case (int)WeaponAddStatusType.DARKNESS_RESIST_FIXED:
					this.AddParameter.AddResistDark(value);
					break;
				case (int)WeaponAddStatusType.SKILL_LOCK_RESIST_FIXED:
					this.AddParameter.AddResistLock(value);
					break;
				// For example, a value of 15 becomes 0.15 in the HP rate.
				case (int)WeaponAddStatusType.HP_RATE:
					this.RateParameter.AddHP(PercentToRate(value));
					break;
				case (int)WeaponAddStatusType.ATTACK_RATE:
					this.RateParameter.AddAttack(PercentToRate(value));
					break;
				case (int)WeaponAddStatusType.DEFENSE_RATE:
					this.RateParameter.AddDefense(PercentToRate(value));
					break;
				case (int)WeaponAddStatusType.SPEED_RATE:
					this.RateParameter.AddSpeed(PercentToRate(value));
					break;
				case (int)WeaponAddStatusType.SEARCH_RATE:
					this.RateParameter.AddSearch(PercentToRate(value));
					break;
			}
		}

		/// <summary>
		/// Float division keeps the fraction: 5 gives 0.05 and -20 gives -0.2.
		/// </summary>
		private float PercentToRate(int value)
		{
			return ((float)value) / PERCENT_RATE;
		}
	}
}
