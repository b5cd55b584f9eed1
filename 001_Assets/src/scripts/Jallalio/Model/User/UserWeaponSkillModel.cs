/*
 * Holds one extra skill roll on an owned weapon, copied field by field from its server record;
 * Update can be called again to refresh the same object. UserWeaponModel uses disp_skill_id as the
 * key to fetch display text from WeaponSkillDisp.
 */
using Spy.Common;

namespace Jallalio.Model
{
	public class UserWeaponSkillModel
    {
        public int pk_id;
        public int user_weapon_id;
        public int skill_id;
        public int skill_value_1;
        public int skill_value_2;
        public int skill_value_3;
        public int disp_skill_id;

        public UserWeaponSkillModel(TUserWeaponSkill userWeaponSkill)
        {
            Update(userWeaponSkill);
        }

        public void Update(TUserWeaponSkill userWeaponSkill)
        {
            pk_id = userWeaponSkill.Id;
            user_weapon_id = userWeaponSkill.UserWeaponId;
            skill_id = userWeaponSkill.SkillId;
            skill_value_1 = userWeaponSkill.SkillValue1;
            skill_value_2 = userWeaponSkill.SkillValue2;
            skill_value_3 = userWeaponSkill.SkillValue3;
			disp_skill_id = userWeaponSkill.DispSkillId;
        }
    }
}
