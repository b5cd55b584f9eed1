// The unit detail screen: the status, skill, equipment and profile tabs, the unit's name, level and rarity, and the card button.
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    /// <summary>
    /// Holds the tab buttons, four content panels and the header texts; callers subscribe to the
    /// On* streams and drive ChangeContent and SetDetail themselves.
    /// </summary>
    public class UnitDetailView : ViewBase
    {
        [SerializeField] private ButtonEx btnStatus;
        [SerializeField] private ButtonEx btnSkill;
        [SerializeField] private ButtonEx btnEquip;
        [SerializeField] private ButtonEx btnProfile;
        [SerializeField] private ButtonEx btnCard;
        [SerializeField] private DetailStatusView statusView;
        [SerializeField] private DetailSkillView skillView;
        [SerializeField] private DetailEquipView equipmentView;
        [SerializeField] private DetailProfileView profileView;
        [SerializeField] private Text txtName;
        [SerializeField] private Text txtLevel;
        [SerializeField] private Text txtRarity;

        public DetailStatusView StatusView { get { return statusView; } }
        public DetailSkillView SkillView { get { return skillView; } }
        public DetailEquipView EquipmentView { get { return equipmentView; } }
        public DetailProfileView ProfileView { get { return profileView; } }

        /// <summary>
        /// Each tab stream maps its button's click to that tab's DetailType, so a subscriber can
        /// pass the value straight to ChangeContent; every read of the property builds a new
        /// observable.
        /// </summary>
        public IObservable<DetailType> OnStatus { get { return btnStatus.OnClickAsObservable().Select(_ => DetailType.Status); } }
        public IObservable<DetailType> OnSkill { get { return btnSkill.OnClickAsObservable().Select(_ => DetailType.Skill); } }
        public IObservable<DetailType> OnEquip { get { return btnEquip.OnClickAsObservable().Select(_ => DetailType.Equip); } }
        public IObservable<DetailType> OnProfile { get { return btnProfile.OnClickAsObservable().Select(_ => DetailType.Profile); } }
        /// <summary>
        /// Emits UniRx's Unit rather than a DetailType and does not select a panel.
        /// </summary>
        public IObservable<Unit> OnCard { get { return btnCard.OnClickAsObservable(); } }

        /// <summary>
        /// Instantiates the prefab at this path under parent through UICreator, so the path must
        /// match where the prefab lives.
        /// </summary>
        public static UnitDetailView Create(Transform parent)
        {
            var path = "Prefabs/UI/UnitSettings/UnitDetailView";
            return UICreator.Create<UnitDetailView>(path, parent);
        }

        /// <summary>
        /// Shows exactly the panel whose type matches and hides the other three; a type that
        /// matches none of them hides all four.
        /// </summary>
        public void ChangeContent(DetailType type)
        {
            statusView.gameObject.SetActive(type == DetailType.Status);
            skillView.gameObject.SetActive(type == DetailType.Skill);
            equipmentView.gameObject.SetActive(type == DetailType.Equip);
            profileView.gameObject.SetActive(type == DetailType.Profile);
        }

        public void SetDetail(UnitDetailModel model)
        {
            var unit = model.UserUnit;
            txtName.text = unit.UnitName;
            // For example, level 35 of a maximum of 80 shows "Lv.35/80".
            txtLevel.text = string.Format("Lv.{0}/{1}", unit.Level, unit.MaxLevel);
            // CurrentRarity is cast to Rarity and shown by member name; a number with no Rarity
            // member shows as the number itself.
            txtRarity.text = ((Rarity)unit.CurrentRarity).ToString();
        }
    }
}
