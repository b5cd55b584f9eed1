/*
 * A recipe paired with a Weapon master, plus the Skill for the weapon's normal attack, which is
 * looked up once in the constructor.
 */
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    public class RecipeWeapon:RecipeModel
    {
        public RecipeWeapon(Recipe recipe, Weapon weapon, int obtainedTime)
            :base(recipe,obtainedTime)
        {
            Weapon = weapon;
            WeaponNormalSkill = Skill.Get(weapon.normal_attack_id);
        }
        public Weapon Weapon { get; private set; }
        public Skill WeaponNormalSkill { get; private set; }
    }
}
