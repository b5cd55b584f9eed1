/*
 * Birthday reward cell whose Set does nothing, so none of the base setup runs for it.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusRewardBirthdayUI : LoginBonusRewardUIBase
    {
        public override void Set(LoginBonusModelBase modelData, Jallalio.Master.LoginBonusReward reword)
        {
        }
    }
}
