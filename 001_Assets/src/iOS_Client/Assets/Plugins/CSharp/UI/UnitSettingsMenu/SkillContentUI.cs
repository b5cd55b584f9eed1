/*
 * Fills one skill panel. Every field is optional, and each write is skipped when its reference is
 * unset, so the same component works in layouts that lack some texts or the icon. SetView labels
 * the type from the SkillCategory, while SetWeaponSkill uses a fixed localized label and writes no
 * SP.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class SkillContentUI : MonoBehaviour
    {
        [SerializeField] private SkillImage skillImage;
        [SerializeField] private Text txtSkillType;
        [SerializeField] private Text txtSkillName;
        [SerializeField] private Text txtSkillPoint;
        [SerializeField] private Text txtSkillDescription;

        /// <summary>
        /// sp is shown as plain text, so 30 becomes "30".
        /// </summary>
        public void SetView(int skill_id, int icon_id, string name, string description, int sp, SkillCategory category)
        {
            if (skillImage != null) {
                skillImage.iconID.Value = icon_id;
            }
            if (txtSkillName != null) {
                txtSkillName.text = name;
            }
            if (txtSkillDescription != null) {
                txtSkillDescription.text = description;
            }
            if (txtSkillType != null) {
                txtSkillType.text = category.GetString();
            }
            if (txtSkillPoint != null) {
                txtSkillPoint.text = sp.ToString();
            }
        }

        /// <summary>
        /// txtSkillPoint is not touched here, so it keeps any value an earlier SetView wrote.
        /// </summary>
        public void SetWeaponSkill(int icon_id, string name, string description)
        {
            if (txtSkillType != null) {
                txtSkillType.text = WordManager.GetWord("weapon_skill");
            }
            if (skillImage != null) {
                skillImage.iconID.Value = icon_id;
            }
            if (txtSkillName != null) {
                txtSkillName.text = name;
            }
            if (txtSkillDescription != null) {
                txtSkillDescription.text = description;
            }
        }
    }
}
