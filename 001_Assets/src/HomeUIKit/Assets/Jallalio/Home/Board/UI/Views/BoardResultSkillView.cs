/*
 * Fills the skill result panel with the skill's icon, name and description plus the unit's name
 * plate, and reports closing from either of two buttons.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using System;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI {
    public class BoardResultSkillView : MonoBehaviour {
        [SerializeField]
        SkillImage skillImage;

        [SerializeField]
        Text txtSkillName;

        [SerializeField]
        Text txtSkillDescription;

        [SerializeField]
        NamePlateContentUI namePlateContent;

        [SerializeField]
        ButtonEx btnClose;

        [SerializeField]
        ButtonEx btnBackground;

        /// <summary>
        /// Merges the close button and the background button, so a tap on either emits; each access
        /// builds a new merged stream.
        /// </summary>
        public IObservable<Unit> OnClose {
            get {
                return Observable.Merge(btnClose.OnClickAsObservable(), btnBackground.OnClickAsObservable());
            }
        }


        public void SetNamePlate(UserUnitModel userUnitModel) {
            this.namePlateContent.SetView(userUnitModel);
        }

        public void SetView(Skill skill) {
            // The icon is changed through SkillImage's reactive iconID property rather than by
            // setting a sprite here.
            this.skillImage.iconID.Value = skill.icon_id;
            this.txtSkillName.text = skill.name;
            this.txtSkillDescription.text = skill.description;
        }

    }
}
