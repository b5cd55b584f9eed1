/*
 * Shows a unit's level, status and board progress, and exposes clicks from the level-up and board
 * buttons and their locked counterparts. SetView loads or switches the avatar spine, picks the
 * level-up label, computes the board open percentage, and passes the unit to the level/exp and
 * status panels. The unlock methods show either the normal button or its locked twin, never both.
 * The interactive methods only enable or disable the normal buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class DetailStatusView : MonoBehaviour
    {
        [SerializeField] private LvExpContentUI lvExpContent;
        [SerializeField] private StatusContentUI statusContent;
        [SerializeField] private Text txtLevelup;
        [SerializeField] private Text txtRate;
        [SerializeField] private ButtonEx btnLevelup;
        [SerializeField] private ButtonEx btnBoard;
        [SerializeField] private ButtonEx btnLockLevelup;
        [SerializeField] private ButtonEx btnLockBoard;
        [SerializeField] private Transform spineParent;

        private MenuSpineUnit spineUnit;
        /// <summary>
        /// Reading OnSpineUnit before SetView creates a spine with an empty name; SetView later
        /// switches that same instance with SetUnit.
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

        public IObservable<Unit> OnLevelup { get { return btnLevelup.OnClickAsObservable(); } }
        public IObservable<Unit> OnBoard { get { return btnBoard.OnClickAsObservable(); } }
        public IObservable<Unit> OnLockLevelup { get { return btnLockLevelup.OnClickAsObservable(); } }
        public IObservable<Unit> OnLockBoard { get { return btnLockBoard.OnClickAsObservable(); } }
        public IObservable<MenuSpineUnit> OnSpineUnit { get { return SpineUnit.OnClick; } }

        public void SetView(UnitDetailModel model)
        {
            if (spineUnit == null)
            {
                spineUnit = MenuSpineUnit.Create(spineParent, model.UserUnit.AvatarName, false);
            }
            else
            {
                spineUnit.SetUnit(model.UserUnit.AvatarName, false);
            }

            // At maximum level the button shows the EVOLVE word instead of LVUP.
            txtLevelup.text = model.UserUnit.IsLevelMax ? ConstantWords.EVOLVE : ConstantWords.LVUP;
            if (model.UserUnit.UnitBoard != null)
            {
                // Computes the share of board flags that are open, floored to a whole percent: 3
                // open out of 8 gives 37.5, shown as "37". Without a board, the rate shows "0".
                var totalCount = model.UserUnit.UnitBoard.OpenFlags.BitArray.Count;
                var showCount = model.UserUnit.UnitBoard.OpenFlags.OpenCount();
                var showRate = (float)showCount / (float)totalCount * 100f;
                txtRate.text = string.Format("{0}", Mathf.FloorToInt(showRate));
            }
            else
            {
                txtRate.text = "0";
            }

            lvExpContent.SetView(model.UserUnit);
            statusContent.SetView(model.UserUnit);
        }

        public void SetInteractiveLevelUpButton(bool interactive)
        {
            btnLevelup.interactable = interactive;
        }

        public void SetInteractiveBoardButton(bool interactive)
        {
            btnBoard.interactable = interactive;
        }

        /// <summary>
        /// Exactly one of the pair is active: true shows btnLevelup and hides btnLockLevelup, and
        /// false does the reverse.
        /// </summary>
        public void SetUnlockLevelupButton(bool isUnlock)
        {
            btnLevelup.gameObject.SetActive(isUnlock);
            btnLockLevelup.gameObject.SetActive(!isUnlock);
        }

        public void SetUnlockBoardButton(bool isUnlock)
        {
            btnBoard.gameObject.SetActive(isUnlock);
            btnLockBoard.gameObject.SetActive(!isUnlock);
        }
    }
}
