/*
 * Shows one deck member as a pair of unit panels plus totals. SetData fills the first panel from
 * the main unit and the second from the sub unit, each with id, style, equipped weapon category,
 * level, and the member's total attack, defense and speed for that slot. A panel whose unit is
 * null is hidden. HP and SP totals come from the member and are blanked when both units are
 * missing, and OnSelectUnit merges clicks from both panels.
 */
using System;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Deck.UI
{
    /// <summary>
    /// デッキメンバー情報の表示
    /// </summary>
    public class DeckMemberDetailContent : MonoBehaviour
    {
        [SerializeField]
        private DeckUnitContent firstUnitContent = default;     //ﾕﾆｯﾄ情報その１
        [SerializeField]
        private DeckUnitContent secondUnitContent = default;    //ﾕﾆｯﾄ情報その２
        [SerializeField]
        private Text txtTotalHp = default;                      //ﾃｷｽﾄ（合計HP）
        [SerializeField]
        private Text txtTotalSp = default;                      //ﾃｷｽﾄ（合計SP）

        public IObservable<int> OnSelectUnit =>
            Observable.Merge(
                firstUnitContent.OnSelectUnit,
                secondUnitContent.OnSelectUnit
             );
        
        /// <summary>
        /// データのセット
        /// </summary>
        public void SetData(DeckMemberModel deckMember)
        {
            var firstUu = deckMember.MainUserUnit;
            //ｺﾝﾃﾝﾂのセット
            if( firstUu != null ){
                var unitId = firstUu.UnitID;
                var style = firstUu.Style;
                var weaponType = firstUu.EquipWeapon.weapon.category;

                var lv = firstUu.LvExp.Level;
                // The stats come from the member's total parameter for the main slot, not from the
                // unit's own values.
                SetContent(firstUnitContent, unitId, style, weaponType, lv, deckMember.MainUnitTotalParameter );
            }else{
                // An empty main slot hides the panel's parts instead of filling them.
                firstUnitContent.SetActive(false);
            }
            var secondUu = deckMember.SubUserUnit;
            if( secondUu != null ){
                var unitId = secondUu.UnitID;
                var style = secondUu.Style;
                var weaponType = secondUu.EquipWeapon.weapon.category;

                var lv = secondUu.LvExp.Level;
                SetContent(secondUnitContent, unitId, style, weaponType, lv, deckMember.SubUnitTotalParameter );
            }else{
                secondUnitContent.SetActive(false);
            }

            //合計ステータスのテキストの表示
            if( deckMember.MainUserUnit != null || deckMember.SubUserUnit != null ){
                txtTotalHp.text = deckMember.HpPower.ToString();
                txtTotalSp.text = deckMember.SpPower.ToString();
            }else{
                txtTotalHp.text = txtTotalSp.text = string.Empty;
            }
        }
        
        /// <summary>
        /// ﾕﾆｯﾄ情報のﾃﾞｰﾀのｾｯﾄ
        /// </summary>
        private void SetContent(DeckUnitContent content, int unitId, int style, int weaponType, int lv, Parameter parameter)
        {
            // Only attack, defense and speed are taken from the parameter.
            var attack = parameter.attack;
            var defense = parameter.defense;
            var speed = parameter.speed;

            // Re-shows parts that an earlier empty slot may have hidden, since the same panel is
            // reused across calls.
            content.SetActive(true);
            content.SetData(unitId, style, weaponType, lv, attack, defense, speed);
        }
    }
}
