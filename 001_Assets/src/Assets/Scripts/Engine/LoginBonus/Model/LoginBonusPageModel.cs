/*
 * Queues the presenters for one page visit and hands them out in insertion order through a cursor
 * that only moves forward. Each response entry becomes a presenter plus a model, chosen by the
 * master's bonus type, while ready-made presenters are added as they are. The page checks HasNext
 * before each Pop. Dispose disposes every queued presenter, whether it was shown or not.
 */
using Jallalio.Master;
using System.Collections.Generic;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusPageModel : System.IDisposable
    {

        List<LoginBonusPresenterBase> presenterList = new List<LoginBonusPresenterBase>();
        public IReadOnlyList<LoginBonusPresenterBase> PresenterList { get { return presenterList; } }

        /// <summary>
        /// Index of the next presenter to hand out. It only grows, so a popped presenter is never
        /// returned again.
        /// </summary>
        int currentLoginBonusIndex = 0;


        public LoginBonusPageModel()
        {
        }

        public bool HasNext
        {
            get
            {
                return currentLoginBonusIndex < presenterList.Count;
            }
        }

        public LoginBonusPresenterBase Pop()
        {
            // There is no bounds check, so callers must confirm HasNext first. The post-increment
            // advances the cursor after the read.
            var presenter = presenterList[currentLoginBonusIndex++];
            return presenter;
        }

        public void AddLoginBonus(LoginBonusPresenterBase presenter)
        {
            presenterList.Add(presenter);
        }

        public void AddLoginBonus(Spy.Mypage.ResponseIndex.Types.TUserLoginBonus loginBonus)
        {
            var loginBonusType = (LoginBonusPage.LoginBonusType)Jallalio.Master.LoginBonus.Get(loginBonus.LoginBonusId).login_bonus_type;
            LoginBonusPresenterBase presenter = null;
            var loginBonusId = loginBonus.LoginBonusId;
            var sheetId = loginBonus.SheetId;
            // The response day is shifted by one before it reaches the model, so a response Day of
            // 0 becomes model day 1.
            var day = loginBonus.Day + 1;
            switch (loginBonusType)
            {
                case LoginBonusPage.LoginBonusType.Birthday:
                    presenter = new BirthdayLoginBonusPresenter();
                    presenter.Init(new EventLoginBonusModel(loginBonusId, sheetId, day));
                    break;

                case LoginBonusPage.LoginBonusType.Event:
                    presenter = new EventLoginBonusPresenter();
                    presenter.Init(new BirthdayLoginBonusModel(loginBonusId, sheetId, day));
                    break;

                case LoginBonusPage.LoginBonusType.Beginner:
                case LoginBonusPage.LoginBonusType.Normal:
                    presenter = new LoginBonusPresenter();
                    presenter.Init(new LoginBonusModel(loginBonusId, sheetId, day));
                    break;
            }

            presenterList.Add(presenter);
        }

        public void Dispose()
        {
            presenterList.ForEach(p => p.DisposeSafe());
        }
    }
}
