/*
 * Holds the user's subscription ID and expiry and exposes a live countdown. Update stores both
 * values from the server row and restarts the timer. ResetTimer cancels any running countdown. It
 * then either starts a new one for the seconds left, setting RemainSecond and setting IsEffect
 * while the remaining time is above zero, or sets both properties to their inactive values when
 * the subscription has already expired.
 */
using System;
using Spy.Common;
using Jallalio.Master;
using UniRx;

namespace Jallalio.Model
{
    public class UserSubscription : IDisposable
    {
        public IntReactiveProperty RemainSecond { get; private set; } = new IntReactiveProperty(0);
        public BoolReactiveProperty IsEffect { get; private set; } = new BoolReactiveProperty(false);

        public int subscriptionId;
        DateTime expirationAt;
        public DateTime ExpirationAt { get { return expirationAt; } }

        public Subscription GetMaster { get { return Subscription.Get(subscriptionId); } }

        IObservable<int> Timer;
        IDisposable disposable;

        public void Update(TUserSubscription t_user_subscription)
        {
            subscriptionId = t_user_subscription.SubscriptionId;
            // DateTime.Parse throws on unparseable text; in that case subscriptionId is already
            // updated but expirationAt is not.
            expirationAt = System.DateTime.Parse(t_user_subscription.ExpirationAt);

            ResetTimer();
        }

        /// <summary>
        /// リセット処理
        /// </summary>
        public void ResetTimer()
        {
            // An ID of 0 returns at once, leaving the current timer and both properties as they
            // were.
            if (subscriptionId == 0) return;

            disposable?.Dispose();
            disposable = null;

            var now = TimeEx.NowDateTime();
            if (now < expirationAt)
            {
                // The cast drops fractional seconds, so 59.8 seconds left starts a 59-second
                // timer.
                Timer = TimeEx.CreateTimer((int)(expirationAt - now).TotalSeconds);
                disposable = Timer.Subscribe(remain => {
                    RemainSecond.Value = remain;
                    IsEffect.Value = remain > 0;
                });
            }
            else
            {
                RemainSecond.Value = 0;
                IsEffect.Value = false;
            }
        }

        public void Dispose()
        {
            RemainSecond?.Dispose();
            IsEffect?.Dispose();
            disposable?.Dispose();
        }
    }
}
