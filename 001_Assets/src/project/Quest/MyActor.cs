// A party unit's actor: its unit and weapon, from which Actor.Initialize takes its parameters, and its active skill,
// Jallalio Burst, follow skill and weapon skills, as the Quest scene's presenters and StatusEffectCreator use them.
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;
using Jallalio.Quest.Model;
using UnityEngine;

namespace Jallalio.Quest
{
    public class MyActor : Actor
    {
        [SerializeField] private Animator actorAnimator;

        public UserUnitModel UnitModel { get; private set; }
        public int UnitId => UnitModel.UnitID;
        public int CharacterId => UnitModel.Character.character_id;
        public int WeaponId => UnitModel.EquipWeapon.weapon.weapon_id;
        public int WeaponCategory => UnitModel.EquipWeapon.weapon.category;
        public QuestSkillModel ActiveSkill { get; private set; }
        public QuestSkillModel JallalioBurst { get; private set; }
        public QuestSkillModel FollowSkill { get; private set; }
        /// <summary>
        /// Starts empty and is filled only in Create, so it stays empty when the weapon has no
        /// skills.
        /// </summary>
        public List<PassiveSkillModel> WeaponSkillList { get; } = new List<PassiveSkillModel>();
        public Animator ActorAnimator => actorAnimator;

        /// <summary>
        /// Parameters come from unit.GetTotalParameter and the normal attack from the equipped
        /// weapon; only the passive and counter skills come from the UnitSkill row.
        /// </summary>
        public static MyActor Create(Buddy buddy, Transform parent, int index, Vector3Int posIndex, UserUnitModel unit)
        {
            var actor = (MyActor)Create("Quest/MyActorPrefab", parent);
            var skill = unit.UnitSkill;
            var parameter = unit.GetTotalParameter;
            actor.UnitModel = unit;
            // Both paths depend on the avatar name and the weapon category, so a different weapon
            // category loads a different skeleton and animator.
            actor.UpdateSkeleton(AssetPath.GetUserSkeletonDataPath(unit.AvatarName, unit.EquipWeapon.weapon.category),
                AssetPath.GetUserAnimatorPath(unit.AvatarName, unit.EquipWeapon.weapon.category), buddy.gameObject);
            actor.Initialize(buddy, index, posIndex, unit.UnitName, unit.Style, parameter,
                unit.EquipWeapon.normalAttackSkill, Master.Skill.Get(skill.passive_skill_id), Master.Skill.Get(skill.counter_skill_id), unit.Level);
            // The three quest skills are set only here; ResetSkill and Dispose call into them, so
            // an actor must come from Create before either is used.
            actor.ActiveSkill = new QuestSkillModel(skill.active_skill_id, SkillCategory.ActiveSkill);
            // The burst's skill id depends on JallalioBurstPowerupCount through GetSBSkillId.
            actor.JallalioBurst = new QuestSkillModel(skill.GetSBSkillId(unit.JallalioBurstPowerupCount), SkillCategory.JallalioBurst);
            actor.FollowSkill = new QuestSkillModel(skill.follow_skill_id, SkillCategory.FollowSkill);
            // Weapon skills are added only when the list has items; each becomes an EquipSkill
            // passive carrying its three skill values.
            if (!unit.EquipWeapon.Skills.IsNullOrNotAny())
                actor.WeaponSkillList.AddRange(unit.EquipWeapon.Skills.Select(s =>
                new PassiveSkillModel(s.skill_id, SkillCategory.EquipSkill, s.skill_value_1, s.skill_value_2, s.skill_value_3)));
            actor.UpdateSkeleton(unit.AvatarName, buddy.gameObject);
            return actor;
        }

        // After a change: the skills wait out their recast again.
        public void ResetSkill()
        {
            // Calls Recast on the active skill, burst and follow skill; weapon skills are left as
            // they are.
            ActiveSkill.Recast();
            JallalioBurst.Recast();
            FollowSkill.Recast();
        }

        public override void Dispose()
        {
            // The base actor is disposed first, then each skill model, including every weapon
            // skill, through DisposeSafe.
            base.Dispose();
            ActiveSkill.DisposeSafe();
            JallalioBurst.DisposeSafe();
            FollowSkill.DisposeSafe();
            WeaponSkillList.ForEach(s => s.DisposeSafe());
        }
    }
}
