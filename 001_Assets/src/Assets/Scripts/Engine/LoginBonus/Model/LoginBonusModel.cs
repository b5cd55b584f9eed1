
/*
 * Standard login bonus model that only forwards bonus id, sheet id and day to its base.
 */
namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusModel : LoginBonusModelBase
    {
        public LoginBonusModel(int loginBonusId, int sheetId, int day) : base(loginBonusId, sheetId, day) { }
    }
}
