/*
 * Fills the five skill panels of a unit from master data. UnitSkill.Get supplies the skill IDs and
 * Skill.Get resolves each one. SetContent then either shows the panel with that skill's icon,
 * name, description, SP and category, or hides it when no skill is found.
 */
using UnityEngine;
using Jallalio.Master;

namespace Jallalio.Home.UnitSettings
{
    public class DetailSkillView : MonoBehaviour
    {
        [SerializeField] private SkillContentUI jallalioBurstContent;
        [SerializeField] private SkillContentUI activeContent;
        [SerializeField] private SkillContentUI passiveContent;
        [SerializeField] private SkillContentUI followContent;
        [SerializeField] private SkillContentUI friendContent;

        public void SetView(int unitId, int sbPowerupCount)
        {

            var unit = UnitSkill.Get(unitId);

            var passiveSkill = Skill.Get(unit.passive_skill_id);
            SetContent(passiveContent, passiveSkill, SkillCategory.PassiveSkill);

            var followSkill = Skill.Get(unit.follow_skill_id);
            SetContent(followContent, followSkill, SkillCategory.FollowSkill);

            var activeSkill = Skill.Get(unit.active_skill_id);
            SetContent(activeContent, activeSkill, SkillCategory.ActiveSkill);

            // The burst skill ID depends on sbPowerupCount. An ID of 0 skips the burst panel
            // entirely, so it keeps whatever state an earlier SetView left it in.
            var sbSkillId = unit.GetSBSkillId(sbPowerupCount);
            if (sbSkillId != 0)
            {
                var sbSkill = Skill.Get(sbSkillId);
                SetContent(jallalioBurstContent, sbSkill, SkillCategory.JallalioBurst);
            }

            var friendSkill = Skill.Get(unit.friend_skill_id);
            SetContent(friendContent, friendSkill, SkillCategory.FriendSkill);
        }

        private void SetContent(SkillContentUI content, Skill skill, SkillCategory category)
        {
            // A null skill hides the panel rather than leaving content from an earlier unit
            // visible.
            if (skill != null)
            {
                content.gameObject.SetActive(true);
                content.SetView(skill.skill_id, skill.icon_id, skill.name, skill.description, skill.sp, category);
            }
            else
            {
                content.gameObject.SetActive(false);
            }
        }
    }
}
