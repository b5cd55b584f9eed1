/*
 * Shows a unit's profile on a scrollable panel. Localized field titles are set once in Start.
 * SetView writes the unit's name, Ruby, description, code name, CV, height, birthday and division,
 * and loads the unit's avatar spine. The spine is a MenuSpineUnit kept in spineUnit. SetView
 * creates it with the avatar name, or, if OnSpineUnit was read first, the SpineUnit property
 * creates it with an empty name and SetView later switches it with SetUnit. OnEnable returns the
 * scroll to the top each time the panel is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    // キャラ設定編集画面の真ん中のプロフィールをとり扱うView
    public class DetailProfileView : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollview;
        [SerializeField] private Transform spineParent;
        [SerializeField] private ButtonEx btnDressChange;

        [SerializeField] private Text txtTitleName;
        [SerializeField] private Text txtTitleCodeName;
        [SerializeField] private Text txtTitleCVName;
        [SerializeField] private Text txtTitleHeight;
        [SerializeField] private Text txtTitleAge;
        [SerializeField] private Text txtTitleBirthday;
        [SerializeField] private Text txtTitleDivision;
        [SerializeField] private Text txtName;
        [SerializeField] private Text txtNamePhonetic;
        [SerializeField] private Text txtCodeName;
        [SerializeField] private Text txtCVName;
        [SerializeField] private Text txtHeight;
        [SerializeField] private Text txtBirthday;
        [SerializeField] private Text txtDivision;
        [SerializeField] private Text txtDescription;

        private MenuSpineUnit spineUnit;
        /// <summary>
        /// Lazy accessor used by OnSpineUnit. It creates the spine with an empty avatar name so
        /// click subscriptions can be made before SetView runs; SetView then calls SetUnit on this
        /// same instance.
        /// </summary>
        private MenuSpineUnit SpineUnit
        {
            get {
                if (spineUnit == null)
                {
                    spineUnit = MenuSpineUnit.Create(spineParent, string.Empty, false);
                }
                return spineUnit;
            }
        }

        public IObservable<Unit> OnDressChange { get { return btnDressChange.OnClickAsObservable(); } }
        public IObservable<MenuSpineUnit> OnSpineUnit { get { return SpineUnit.OnClick; } }

        private void Start()
        {
            // Titles come from WordManager keys and are written once here, not on each SetView.
            txtTitleName.text = WordManager.GetWord("profile_name");
            txtTitleCodeName.text = WordManager.GetWord("profile_codename");
            txtTitleCVName.text = WordManager.GetWord("profile_cv");
            txtTitleHeight.text = WordManager.GetWord("profile_height");
            txtTitleAge.text = WordManager.GetWord("profile_age");
            txtTitleBirthday.text = WordManager.GetWord("profile_birthday");
            txtTitleDivision.text = WordManager.GetWord("profile_division");

            // NOTE: 着替え無しの為、表示しない
            btnDressChange.gameObject.SetActive(false);
        }

        public void SetView(UnitDetailModel model)
        {
            var unit = model.UserUnit;
            txtName.text = unit.CharacterName;
            txtNamePhonetic.text = unit.Ruby;
            txtDescription.text = unit.Description;
            // プロフィール
            txtCodeName.text = unit.CodeName;
            txtCVName.text = unit.CV;
            txtHeight.text = unit.Height;
            txtBirthday.text = unit.Birthday;
            txtDivision.text = unit.DivisionName;

            // Reuses any instance already made by the SpineUnit property, so only one
            // MenuSpineUnit is created under spineParent.
            if (spineUnit == null)
            {
                spineUnit = MenuSpineUnit.Create(spineParent, unit.AvatarName, false);
            }
            else
            {
                spineUnit.SetUnit(unit.AvatarName, false);
            }

            // The button is enabled only when UnitEvolveCharacter has at least one entry for the
            // unit; a count of 0 disables it. Start hides the button either way.
            var dressChangeList = Jallalio.Master.UnitEvolveCharacter.Get(model.UnitID);
            btnDressChange.interactable = dressChangeList.Count > 0;
        }

        public void SetInteractableDressChange(bool interactable)
        {
            btnDressChange.interactable = interactable;
        }

        private void OnEnable()
        {
            // In a ScrollRect, 1 is the top of the vertical range, so each time the panel is
            // enabled the profile starts at the top.
            scrollview.verticalNormalizedPosition = 1;
        }
    }
}
