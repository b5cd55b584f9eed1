/*
 * Birthday presenter that builds the birthday view, plays a sound cue when the view is shown and
 * then runs the character's ADV script, whose end calls onFinished.
 */
namespace Jallalio.Home.LoginBonus
{
    public class BirthdayLoginBonusPresenter : LoginBonusPresenterBase
    {
        protected override LoginBonusViewBase CreateView()
        {
            return BirthdayLoginBonusView.Create();
        }

        protected override void OnView(System.Action onFinished)
        {
            SoundManager.Instance.PlaySE("LoginBonusBirthday");
            PlayAdv(onFinished);
        }

        protected override void OnPlay(System.Action onFinished)
        {
        }
    }
}
