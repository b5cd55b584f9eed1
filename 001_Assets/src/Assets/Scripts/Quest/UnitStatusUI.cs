/*
 * Facade over the parts of one unit's status panel: HP, SP, unit portrait, style icons, change
 * button, two skill buttons, skill popup and status effect icons. Create instantiates the status
 * panel prefab under a parent. Callers reach each part through a read-only property that returns
 * the serialized reference set on the prefab.
 */
using UnityEngine;
using Jallalio.Master;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUI : MonoBehaviour
    {
        [SerializeField]
        private UnitStatusUIHp hp;

        [SerializeField]
        private UnitStatusUISp sp;

        [SerializeField]
        private UnitStatusUIUnit unit;

        [SerializeField]
        private UnitStatusUIStyle style;

        [SerializeField]
        private UnitStatusUIChangeButton changeButton;

        [SerializeField]
        private UnitStatusUISkillButton btnActiveSkill;

        [SerializeField]
        private UnitStatusUISkillButton btnJallalioBurst;

        [SerializeField]
        private UnitStatusUISkillPopup skillPopup;

        [SerializeField]
        private UnitStatusUIStatusEffect statusEffectIcon;

        /// <summary>
        /// Loads the status panel prefab from resources and returns a fresh instance parented to
        /// parent.
        /// </summary>
        public static UnitStatusUI Create(Transform parent, bool isEmpty = false)
        {
            UnitStatusUI prefab = ResourceLoader.Load<UnitStatusUI>("Prefabs/Quest/StatusUI");
            return Instantiate(prefab, parent);
        }

        /// <summary>
        /// Each property below only returns its field, so it is null if the prefab leaves that
        /// field unassigned.
        /// </summary>
        public UnitStatusUIHp Hp
        {
            get
            {
                return hp;
            }
        }

        public UnitStatusUISp Sp
        {
            get
            {
                return sp;
            }
        }

        public UnitStatusUIUnit Unit
        {
            get
            {
                return unit;
            }
        }

        public UnitStatusUIStyle Style
        {
            get
            {
                return style;
            }
        }

        public UnitStatusUIChangeButton ChangeButton
        {
            get
            {
                return changeButton;
            }
        }

        /// <summary>
        /// ActiveSkillButton and JallalioBurstButton are two separate UnitStatusUISkillButton
        /// instances, told apart only by the serialized field that backs each one.
        /// </summary>
        public UnitStatusUISkillButton ActiveSkillButton
        {
            get
            {
                return btnActiveSkill;
            }
        }

        public UnitStatusUISkillButton JallalioBurstButton
        {
            get
            {
                return btnJallalioBurst;
            }
        }

        public UnitStatusUISkillPopup SkillPopup
        {
            get
            {
                return skillPopup;
            }
        }

        public UnitStatusUIStatusEffect StatusEffectIcon
        {
            get
            {
                return statusEffectIcon;
            }
        }
    }
}
