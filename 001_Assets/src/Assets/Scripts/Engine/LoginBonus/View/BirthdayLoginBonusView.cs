/*
 * Birthday view that shows the month and day of the chosen character's birthday before the base
 * setup runs. The date comes from parsing the master birthday string, so an unparseable value
 * throws out of SetUI and the base setup is skipped.
 */
using Jallalio;
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
    public class BirthdayLoginBonusView : LoginBonusViewBase
    {
        [SerializeField] Text txtMonth;
        [SerializeField] Text txtDay;

        /// <summary>
        /// ログインボーナスViewを生成
        /// </summary>
        public static BirthdayLoginBonusView Create()
        {
            return CreateView<BirthdayLoginBonusView>("Prefabs/UI/LoginBonus/BirthdayLoginBonusUI");
        }

        public override void SetUI(LoginBonusModelBase modelData)
        {
            var unit = Jallalio.Master.Unit.Get(modelData.LoginBonusCharacter.unit_id);
            var character = Jallalio.Master.Character.Get(unit.character_id);
            var birthday = System.DateTime.Parse(character.birthday);
            txtMonth.text = birthday.Month.ToString();
            txtDay.text = birthday.Day.ToString();

            base.SetUI(modelData);
        }
    }
}
