/*
 * Caches a player's weapons, which weapon each unit has equipped, and the status and skill rows
 * that belong to each weapon. The Update and Remove overloads take T-prefixed records and keep
 * these dictionaries in step. To find a unit's weapon, a lookup goes from UnitWeaponList to
 * UserWeaponList. If the unit has no entry, it falls back to a default model that is built on
 * first use and keyed by the weapon id it is given. Status and skill rows sit in two-level
 * dictionaries: the outer level is keyed by user weapon id and the inner level by the row's id. An
 * outer entry is dropped once its last row is removed.
 */
using System.Collections.Generic;
using Jallalio.Model;
using Spy.Common;
using UniRx;

namespace Jallalio
{
    public class UserWeapon
    {
        /// <summary>
        /// Owned weapons, keyed by user weapon id. Only the property setter is private; callers can
        /// still change the dictionary's contents.
        /// </summary>
        public Dictionary<int, UserWeaponModel> UserWeaponList { get; private set; } = new Dictionary<int, UserWeaponModel>();
        /// <summary>
        /// Maps a unit id to the user weapon id equipped on that unit.
        /// </summary>
        public Dictionary<int, int> UnitWeaponList { get; private set; } = new Dictionary<int, int>();

        /// <summary>
        /// Models built on demand by FindDefaultWeapon and keyed by the weapon id passed in.
        /// Nothing here ever removes them.
        /// </summary>
        public Dictionary<int, UserWeaponModel> DefaultWeaponList = new Dictionary<int, UserWeaponModel>();

        /// <summary>
        /// The outer key is the user weapon id and the inner key is the status row id; the skill
        /// dictionary below uses the same layout.
        /// </summary>
        public Dictionary<int, Dictionary<int, UserWeaponStatusModel>> UserWeaponStatusList = new Dictionary<int, Dictionary<int, UserWeaponStatusModel>>();
        public Dictionary<int, Dictionary<int, UserWeaponSkillModel>> UserWeaponSkillList = new Dictionary<int, Dictionary<int, UserWeaponSkillModel>>();
        
        

        public UserWeapon()
        {
        }


        /// <summary>
        /// If the unit has an entry, returns its equipped weapon; otherwise returns the default for
        /// default_weapon_id. A unit entry whose weapon id is missing from UserWeaponList returns
        /// null and does not fall back to the default.
        /// </summary>
        public UserWeaponModel FindUnitWeapon(int unit_id, int default_weapon_id)
        {
            if (UnitWeaponList.ContainsKey(unit_id))
            {
                return FindWeapon(UnitWeaponList[unit_id]);
            }

            return FindDefaultWeapon(default_weapon_id);
        }

        public UserWeaponModel FindWeapon(int user_weapon_id)
        {
            UserWeaponModel u_weapon = null;
            // TryGetValue leaves the model null when the id is absent, so an unknown id returns
            // null.
            UserWeaponList.TryGetValue(user_weapon_id, out u_weapon);
            return u_weapon;
        }

        /// <summary>
        /// Creates and caches a model on the first request for an id. Later calls for the same id
        /// return that same instance, so this method never returns null.
        /// </summary>
        public UserWeaponModel FindDefaultWeapon(int weapon_id)
        {
            if (DefaultWeaponList.ContainsKey(weapon_id))
            {
                return DefaultWeaponList[weapon_id];
            }

            UserWeaponModel u_weapon = new UserWeaponModel(weapon_id);
            DefaultWeaponList.Add(weapon_id, u_weapon);
            return u_weapon;
        }

        public IEnumerable<UserWeaponStatusModel> FindWeaponStatus(int user_weapon_id)
        {
            Dictionary<int, UserWeaponStatusModel> UseWeaponStatus = null;
            UserWeaponStatusList.TryGetValue(user_weapon_id, out UseWeaponStatus);
            // Returns null, not an empty sequence, when the weapon has no status rows, so callers
            // must check for null.
            if (UseWeaponStatus == null)
            {
                return null;
            }

            IEnumerable<UserWeaponStatusModel> active_status = UseWeaponStatus.Values.AsSafeEnumerable();
            return active_status;
        }

        /// <summary>
        /// Same lookup as FindWeaponStatus, but for skill rows; returns null when the weapon has
        /// none.
        /// </summary>
        public IEnumerable<UserWeaponSkillModel> FindWeaponSkill(int user_weapon_id)
        {
            Dictionary<int, UserWeaponSkillModel> UseWeaponSkill = null;
            UserWeaponSkillList.TryGetValue(user_weapon_id, out UseWeaponSkill);
            if (UseWeaponSkill == null)
            {
                return null;
            }

            IEnumerable<UserWeaponSkillModel> active_skill = UseWeaponSkill.Values.AsSafeEnumerable();
            return active_skill;
        }


        public void Update(TUserUnitWeapon t_user_unit_weapon)
        {
            int unit_id = t_user_unit_weapon.UnitId;
            int result = -1;
            // When the unit is absent, TryGetValue sets result to 0, not -1, so the first branch
            // runs for any unit unless its stored weapon id is -1. The indexer assignment adds or
            // replaces in either case, so the effect is an upsert.
            UnitWeaponList.TryGetValue(unit_id, out result);
            if (result != -1)
            {
                UnitWeaponList[unit_id] = t_user_unit_weapon.UserWeaponId;
            }
            else
            {
                UnitWeaponList.Add(t_user_unit_weapon.UnitId, t_user_unit_weapon.UserWeaponId);
            }
        }

        public void Update(TUserWeapon t_user_weapon)
        {
            UserWeaponModel user_weapon = null;
            UserWeaponList.TryGetValue(t_user_weapon.UserWeaponId, out user_weapon);
            // An existing model is updated in place, so other code holding a reference to it sees
            // the change. A new model is keyed by its own user_weapon_id.
            if (user_weapon != null)
            {
                user_weapon.Update(t_user_weapon);
            }
            else
            {
                user_weapon = new UserWeaponModel(t_user_weapon);
                UserWeaponList.Add(user_weapon.user_weapon_id, user_weapon);
            }
        }

        /// <summary>
        /// Removes only the weapon entry; status and skill rows under the same id stay in their own
        /// dictionaries. Unknown ids are ignored.
        /// </summary>
        public void Remove(TUserWeapon t_user_weapon)
        {
            UserWeaponModel user_weapon = null;
            UserWeaponList.TryGetValue(t_user_weapon.UserWeaponId, out user_weapon);
            if (user_weapon != null)
            {
                UserWeaponList.Remove(t_user_weapon.UserWeaponId);
            }
        }

        //--------------------------------------
        public void Update(TUserWeaponStatus t_user_weapon_status)
        {
            Dictionary<int, UserWeaponStatusModel> UseWeaponStatus = null;
            UserWeaponStatusList.TryGetValue(t_user_weapon_status.UserWeaponId, out UseWeaponStatus);
            // If the weapon already has rows, the row is either added to that weapon's inner
            // dictionary or updated in place. If the weapon has no rows yet, a new inner
            // dictionary is created holding just this row.
            if (UseWeaponStatus != null)
            {
                UserWeaponStatusModel user_weapon_status = null;
                UseWeaponStatus.TryGetValue(t_user_weapon_status.Id, out user_weapon_status);
                if (user_weapon_status == null)
                {
                    user_weapon_status = new UserWeaponStatusModel(t_user_weapon_status);
                    UseWeaponStatus.Add(user_weapon_status.pk_id, user_weapon_status);
                }
                else
                {
                    user_weapon_status.Update(t_user_weapon_status);
                }
            }
            else
            {
                var user_weapon_status = new UserWeaponStatusModel(t_user_weapon_status);
                UseWeaponStatus = new Dictionary<int, UserWeaponStatusModel>();
                UseWeaponStatus.Add(t_user_weapon_status.Id, user_weapon_status);
                UserWeaponStatusList.Add(t_user_weapon_status.UserWeaponId, UseWeaponStatus);
            }
        }

        public void Remove(TUserWeaponStatus t_user_weapon_status)
        {
            Dictionary<int, UserWeaponStatusModel> UseWeaponStatus = null;
            UserWeaponStatusList.TryGetValue(t_user_weapon_status.UserWeaponId, out UseWeaponStatus);
            if (UseWeaponStatus != null)
            {
                UseWeaponStatus.Remove(t_user_weapon_status.Id);
                // Removing an emptied inner dictionary means FindWeaponStatus returns null, not an
                // empty sequence, for a weapon with no rows left.
                if (UseWeaponStatus.Count == 0)
                {
                    UserWeaponStatusList.Remove(t_user_weapon_status.UserWeaponId);
                }
            }
            else
            {
            }
        }

        //--------------------------------------
        public void Update(TUserWeaponSkill t_user_weapon_skill)
        {
            Dictionary<int, UserWeaponSkillModel> UseWeaponSkill = null;
            UserWeaponSkillList.TryGetValue(t_user_weapon_skill.UserWeaponId, out UseWeaponSkill);
            // Works the same way as the status upsert above, but for skill rows.
            if (UseWeaponSkill != null)
            {
                UserWeaponSkillModel user_weapon_skill = null;
                UseWeaponSkill.TryGetValue(t_user_weapon_skill.Id, out user_weapon_skill);
                if (user_weapon_skill == null)
                {
                    user_weapon_skill = new UserWeaponSkillModel(t_user_weapon_skill);
                    UseWeaponSkill.Add(user_weapon_skill.pk_id, user_weapon_skill);
                }
                else
                {
                    user_weapon_skill.Update(t_user_weapon_skill);
                }
            }
            else
            {
                var user_weapon_skill = new UserWeaponSkillModel(t_user_weapon_skill);
                UseWeaponSkill = new Dictionary<int, UserWeaponSkillModel>();
                UseWeaponSkill.Add(t_user_weapon_skill.Id, user_weapon_skill);
                UserWeaponSkillList.Add(t_user_weapon_skill.UserWeaponId, UseWeaponSkill);
            }
        }

        public void Remove(TUserWeaponSkill t_user_weapon_skill)
        {
            Dictionary<int, UserWeaponSkillModel> UseWeaponSkill = null;
            UserWeaponSkillList.TryGetValue(t_user_weapon_skill.UserWeaponId, out UseWeaponSkill);
            if (UseWeaponSkill != null)
            {
                UseWeaponSkill.Remove(t_user_weapon_skill.Id);
                // Drops the weapon's outer entry once its last skill row is gone; a weapon with no
                // skill entry is left untouched.
                if (UseWeaponSkill.Count == 0)
                {
                    UserWeaponSkillList.Remove(t_user_weapon_skill.UserWeaponId);
                }
            }
            else
            {
            }
        }
    }
}
