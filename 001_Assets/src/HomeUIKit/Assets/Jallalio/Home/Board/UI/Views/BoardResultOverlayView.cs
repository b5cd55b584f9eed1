/*
 * Displays a result overlay on the default canvas with a unit card and three result panels, one
 * each for a skill, a quest story and a weapon, of which only one is active at a time. Callers
 * create it, choose a panel with SetSkill, SetQuest or SetWeapon, optionally show a unit with
 * SetImage, and subscribe to the forwarded panel streams to learn when the player closes a panel
 * or asks to move to the story.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Board.UI {
    public class BoardResultOverlayView : MonoBehaviour {
        [SerializeField]
        Jallalio.UI.UnitCard unitCard;

        [SerializeField]
        BoardResultStoryView storyView;

        [SerializeField]
        BoardResultSkillView skillView;

        [SerializeField]
        BoardResultWeaponView weaponView;

        /// <summary>
        /// Instantiates the overlay prefab as a child of the default canvas held by CanvasManager.
        /// </summary>
        public static BoardResultOverlayView Create() {
            const string path = "Prefabs/UI/Board/BoardResultOverlayView";
            return Jallalio.UI.UICreator.Create<BoardResultOverlayView>(path, CanvasManager.Instance.DefaultCanvas.transform);
        }

        /// <summary>
        /// Each getter hands back the child view's stream, so subscribers attach directly to that
        /// panel's buttons.
        /// </summary>
        public IObservable<Unit> OnStoryClose {
            get { return storyView.OnClose; }
        }

        public IObservable<Unit> OnTransition {
            get { return storyView.OnTransition; }
        }

        public IObservable<Unit> OnSkillClose {
            get { return skillView.OnClose; }
        }

        public IObservable<Unit> OnWeaponClose {
            get { return weaponView.OnClose; }
        }

        /// <summary>
        /// The card is switched on here and is never switched off by this class.
        /// </summary>
        public void SetImage(int unit_id) {
            unitCard.gameObject.SetActive(true);
            unitCard.SetUnit(unit_id, true);
        }

        /// <summary>
        /// Each Set method enables exactly one of the three panels and disables the other two
        /// before filling it.
        /// </summary>
        public void SetSkill(Jallalio.Model.UserUnitModel userUnitModel, Jallalio.Master.Skill skill) {
            storyView.gameObject.SetActive(false);
            skillView.gameObject.SetActive(true);
            weaponView.gameObject.SetActive(false);
            skillView.SetNamePlate(userUnitModel);
            skillView.SetView(skill);
        }

        public void SetQuest(Jallalio.Master.Quest quest) {
            storyView.gameObject.SetActive(true);
            skillView.gameObject.SetActive(false);
            weaponView.gameObject.SetActive(false);
            storyView.SetView(quest);
        }

        public void SetWeapon(WeaponType type) {
            storyView.gameObject.SetActive(false);
            skillView.gameObject.SetActive(false);
            weaponView.gameObject.SetActive(true);
            weaponView.SetView(type);
        }

        public void Show() {
            this.gameObject.SetActive(true);
        }

        public void Hide() {
            this.gameObject.SetActive(false);
        }
    }
}
