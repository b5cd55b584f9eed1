/*
 * Presenter for normal and beginner bonuses. It preloads the picked character's Spine model. In
 * OnView it slides that character from the previous day's position to the current day, reveals the
 * reward and plays the ADV script, whose end calls onFinished.
 */
using Jallalio.Adv;
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusPresenter : LoginBonusPresenterBase
    {
        public override IObservable<Unit> OnLoadResources()
        {
            return
                Observable.Create<Unit>(observer =>
                {
                    // The cast requires the model to be a LoginBonusModel. Reading
                    // LoginBonusCharacter here makes the cached pick that OnView reuses.
                    var loginBonusModel = (LoginBonusModel)model;
                    // キャラモデルのロード
                    return
                        MenuSpineUnit.PreLoad(loginBonusModel.LoginBonusCharacter.unit_id, unloadTrigger)
                            .Subscribe(_ =>
                            {
                                observer.OnNext(Unit.Default);
                                observer.OnCompleted();
                            });

                });
        }

        protected override LoginBonusViewBase CreateView()
        {
            return LoginBonusView.Create();
        }

        protected override void OnView(System.Action onFinished)
        {
            var view = (LoginBonusView)this.view;
            var model = (LoginBonusModel)this.model;
            view.SetSpineChar(model.LoginBonusCharacter.unit_id);
            // On day 3 the character starts at position 2 and moves to position 3.
            view.SetCharPosition(model.Day - 1);
            view.MoveCharPosition(this.model.Day, () =>
            {
                view.ShowReward();
                //ADV再生
                PlayAdv(onFinished);
            });
        }

        protected override void OnPlay(System.Action onFinished)
        {
        }
    }
}
