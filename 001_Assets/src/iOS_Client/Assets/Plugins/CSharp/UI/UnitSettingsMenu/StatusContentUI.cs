/*
 * Writes six stats (hp, sp, attack, defense, speed, search) into optional ParameterContentUI rows,
 * skipping any row that is unset. The entry points differ in source and styling. One takes a plain
 * Parameter. One takes a before/after pair and colors rows that rose. One shows a delta in plus
 * form and colors it when positive. One takes a UserUnitModel and shows a combined value next to
 * an added value. The methods that set colors write all values first and apply the colors in a
 * second pass.
 */
using UnityEngine;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
    public class StatusContentUI : MonoBehaviour
    {
        [SerializeField] private ParameterContentUI hpStatus;
        [SerializeField] private ParameterContentUI spStatus;
        [SerializeField] private ParameterContentUI attackStatus;
        [SerializeField] private ParameterContentUI defenseStatus;
        [SerializeField] private ParameterContentUI speedStatus;
        [SerializeField] private ParameterContentUI searchStatus;

        /// <summary>
        /// Only values are set; each row's text color stays as it was.
        /// </summary>
        public void SetView(Parameter model)
        {
            if (hpStatus != null) {
                hpStatus.SetValue(model.hp);
            }
            if (spStatus != null) {
                spStatus.SetValue(model.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetValue(model.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetValue(model.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetValue(model.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetValue(model.search);
            }
        }

        /// <summary>
        /// after supplies the shown values, and before is used only for comparison. Example: hp of
        /// 100 before and 120 after shows 120 and passes true; an equal or lower value passes
        /// false.
        /// </summary>
        public void SetViewAndTextColor(Parameter before, Parameter after)
        {
            if (hpStatus != null) {
                hpStatus.SetValue(after.hp);
            }
            if (spStatus != null) {
                spStatus.SetValue(after.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetValue(after.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetValue(after.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetValue(after.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetValue(after.search);
            }
            // Colors are applied after all values are written. A row passes true only on a strict
            // increase.
            if (hpStatus != null) {
                hpStatus.SetTextColor(before.hp < after.hp);
            }
            if (spStatus != null) {
                spStatus.SetTextColor(before.sp < after.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetTextColor(before.attack < after.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetTextColor(before.defense < after.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetTextColor(before.speed < after.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetTextColor(before.search < after.search);
            }
        }

        /// <summary>
        /// Each value goes through SetValueWithPlus, and its color flag is true only above zero: 5
        /// passes true, while 0 or -3 pass false.
        /// </summary>
        public void SetViewWithPlusAndTextColor(Parameter after)
        {
            if (hpStatus != null) {
                hpStatus.SetValueWithPlus(after.hp);
            }
            if (spStatus != null) {
                spStatus.SetValueWithPlus(after.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetValueWithPlus(after.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetValueWithPlus(after.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetValueWithPlus(after.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetValueWithPlus(after.search);
            }
            // Unlike SetViewAndTextColor, the comparison here is against zero rather than a
            // previous Parameter.
            if (hpStatus != null) {
                hpStatus.SetTextColor(0 < after.hp);
            }
            if (spStatus != null) {
                spStatus.SetTextColor(0 < after.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetTextColor(0 < after.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetTextColor(0 < after.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetTextColor(0 < after.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetTextColor(0 < after.search);
            }
        }

        public void SetView(UserUnitModel model)
        {
            // The first number adds GetEquipEffectRate to BaseParameter. The second sums
            // EquipParameter, GetEquipEffectAdd and BoardUnitParameter. Both use Parameter's +
            // operator.
            var added = model.BaseParameter + model.GetEquipEffectRate;
            var addValue = model.EquipParameter + model.GetEquipEffectAdd + model.BoardUnitParameter;
            if (hpStatus != null) {
                // Each row receives two numbers, the combined value and the added value, through
                // the two-argument SetValue.
                hpStatus.SetValue(added.hp, addValue.hp);
            }
            if (spStatus != null) {
                spStatus.SetValue(added.sp, addValue.sp);
            }
            if (attackStatus != null) {
                attackStatus.SetValue(added.attack, addValue.attack);
            }
            if (defenseStatus != null) {
                defenseStatus.SetValue(added.defense, addValue.defense);
            }
            if (speedStatus != null) {
                speedStatus.SetValue(added.speed, addValue.speed);
            }
            if (searchStatus != null) {
                searchStatus.SetValue(added.search, addValue.search);
            }
        }
    }
}
