/*
 * Page shown after an expedition ends, created from a prefab. It passes mission data, unit icons
 * and rewards through to an ExpeditionContent. Two LvExpContentUI panels show each unit's level
 * and experience, and two text fields show the experience gained. A switch picks the normal or
 * great-success look, and one button click is exposed for the caller. Show and Hide only toggle
 * the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using Jallalio.Model;
using System.Collections.Generic;
using Jallalio.Home.UnitSettings;
using Jallalio.UI;

namespace Jallalio.Home.Expedition.UI
{
    public class ExpeditionResultOverlayView : MonoBehaviour
    {
        [SerializeField]
        private SwitchComponent switchSuccess;
        [SerializeField]
        private ExpeditionContent content;
        [SerializeField]
        private LvExpContentUI lvExpContentUnit1;
        [SerializeField]
        private LvExpContentUI lvExpContentUnit2;
        [SerializeField]
        private Text txtAddExp1;
        [SerializeField]
        private Text txtAddExp2;

        [SerializeField]
        private ButtonEx btn;

        public static ExpeditionResultOverlayView Create()
        {
            string path = "Prefabs/UI/Expedition/ExpeditionResultOverlayView";
            return UICreator.CreatePage<ExpeditionResultOverlayView>(path);
        }

        /// <summary>
        /// Exposed so callers can work with the level and experience panels directly.
        /// </summary>
        public LvExpContentUI LvExpUnit1 { get { return lvExpContentUnit1; } }
        public LvExpContentUI LvExpUnit2 { get { return lvExpContentUnit2; } }

        public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }


        public void SetView(UserSpyModel dto)
        {
            content.SetView(dto);
        }

        /// <summary>
        /// Both units must be given; each one feeds its level panel and its icon in the shared
        /// content, and the icon uses DisplayRarity.
        /// </summary>
        public void SetUnits(UserUnitModel unit1, UserUnitModel unit2)
        {
            lvExpContentUnit1.SetView(unit1);
            lvExpContentUnit2.SetView(unit2);

            SetUnit1(unit1.UnitID, unit1.DisplayRarity, unit1.Style, unit1.Level);
            SetUnit2(unit2.UnitID, unit2.DisplayRarity, unit2.Style, unit2.Level);
        }

        public void SetAddExpUnit1(int exp)
        {
            // EXP_FORMAT is a format string from ExpeditionUtility, and exp is its only argument.
            txtAddExp1.text = string.Format(ExpeditionUtility.EXP_FORMAT, exp);
        }

        public void SetAddExpUnit2(int exp)
        {
            txtAddExp2.text = string.Format(ExpeditionUtility.EXP_FORMAT, exp);
        }

        private void SetUnit1(int unitId, int rarity, int style, int lv)
        {
            content.SetUnit1(unitId, rarity, style, lv);
        }
        private void SetUnit2(int unitId, int rarity, int style, int lv)
        {
            content.SetUnit2(unitId, rarity, style, lv);
        }

        public void SetReward(IEnumerable<ResourcePair> rewards)
        {
            // Uses the result variant, which hides the amount for some reward types.
            content.SetRewardForResult(rewards);
        }

        public void SetSuccess(bool isGreatSuccess)
        {
            // Passes the flag straight to the switch; true selects the great-success state.
            switchSuccess.Switch(isGreatSuccess);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
