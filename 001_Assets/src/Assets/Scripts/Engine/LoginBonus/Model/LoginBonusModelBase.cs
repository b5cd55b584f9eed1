/*
 * Holds one login bonus entry as its bonus id, sheet id and day, and resolves everything else from
 * master data when asked. The bonus record, its type, its UI prefab name and the day's reward are
 * looked up fresh on every property read. The character is picked once and then cached in the
 * instance. SetData overwrites the three keys but leaves that cached character as it is.
 */
using Jallalio.Master;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusModelBase
    {
        int loginBonusId;
        int sheetId;
        int day;

        /// <summary>
        /// Cached weighted pick. It stays null while the master has no character for this bonus, so
        /// each read tries again.
        /// </summary>
        Jallalio.Master.LoginBonusCharacter loginBonusCharacter;

        public LoginBonusModelBase(int loginBonusId, int sheetId, int day)
        {
            SetData(loginBonusId, sheetId, day);
        }

        public int LoginBonusId { get { return loginBonusId; } }

        public int SheetId { get { return sheetId; } }

        public int Day { get { return day; } }

        public string EventUI { get { return LoginBonus.prefab; } }

        public LoginBonusCharacter LoginBonusCharacter
        {
            get
            {
                if (loginBonusCharacter == null)
                {
                    var characters = LoginBonusCharacter.Get(loginBonusId);
                    if (characters != null && characters.Length > 0)
                    {
                        var weights = new int[characters.Length];
                        for (int i = 0; i < weights.Length; i++)
                        {
                            weights[i] = characters[i].weight;
                        }
                        // The weights come straight from the master rows, with index i matching
                        // characters[i], so the chosen index maps back to the same row.
                        int charaIndex = RandomUtility.GetIndex(weights);
                        loginBonusCharacter = characters[charaIndex];
                    }
                }

                return loginBonusCharacter;
            }
        }

        public LoginBonusPage.LoginBonusType Type { get { return (LoginBonusPage.LoginBonusType)LoginBonus.login_bonus_type; } }

        public Jallalio.Master.LoginBonus LoginBonus
        {
            get
            {
                return Jallalio.Master.LoginBonus.Get(LoginBonusId);
            }
        }

        public LoginBonusReward Reward
        {
            get
            {
                return
                    Jallalio.Master.LoginBonusReward.GetFirst(
                        loginBonusId,
                        sheetId,
                        day);
            }
        }

        public void SetData(int loginBonusId, int sheetId, int day)
        {
            this.loginBonusId = loginBonusId;
            this.sheetId = sheetId;
            this.day = day;
        }
    }
}
