/*
 * Event login bonus model that only forwards bonus id, sheet id and day to its base.
 */
namespace Jallalio.Home.LoginBonus
{
    public class EventLoginBonusModel : LoginBonusModelBase
    {
        public EventLoginBonusModel(int loginBonusId, int sheetId, int day) : base(loginBonusId, sheetId, day) { }
    }
}
