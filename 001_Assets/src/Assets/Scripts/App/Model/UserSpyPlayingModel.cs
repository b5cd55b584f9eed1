/*
 * Tracks one expedition slot. Its index, assigned user-spy ID and lock flag come from server rows
 * through Update, while SetHold and SetNotHold put the slot into a held or an empty state. Both of
 * those call Clear first, which disposes the old timer subscription and reactive properties and
 * creates new ones, so anything observing State or RemainSecond must subscribe again after each
 * call. A held slot whose end time has not passed and that is not force-cleared runs a countdown
 * and moves to WaitReceive when the countdown reaches zero.
 */
using System;
using Jallalio.Home.Expedition;
using Spy.Common;
using UniRx;

namespace Jallalio.Model
{
    public class UserSpyPlayingModel : IDisposable
    {
        //model
        public int Index { get; private set; }
        public int UserSpyID { get; private set; }
        public int IsLock { get; private set; }

        public ExpeditionSpyState SpyState { get; private set; }
        public int SpyID { get; private set; }
        public int Time { get; private set; }
        public int StartTime { get; private set; }
        public int EndTime { get; private set; }
        public bool IsForceClear { get; private set; }
        /// <summary>
        /// RemainSecond and State are created only in Clear, so they are null until SetHold or
        /// SetNotHold has run.
        /// </summary>
        public IntReactiveProperty RemainSecond { get; private set; }
        public ReactiveProperty<PlayingState> State { get; private set; }
        IObservable<int> Timer { get; set; }

        CompositeDisposable disposable;

        public UserSpyPlayingModel(TUserSpyPlaying t_user_spy_playing)
        {
            Update(t_user_spy_playing);
        }

        public void Update(TUserSpyPlaying t_user_spy_playing)
        {
            Index = t_user_spy_playing.Idx;
            UserSpyID = t_user_spy_playing.UserSpyId;
            IsLock = t_user_spy_playing.IsLock;
        }

        /// <summary>
        /// The isUnlock flag only chooses which empty-frame state to show; no timer is started.
        /// </summary>
        public void SetNotHold(bool isUnlock)
        {
            Clear();

            SpyState = isUnlock ? ExpeditionSpyState.HoldFlameUnlocked : ExpeditionSpyState.HoldFlameNotUnlock;
            State.Value = PlayingState.Nothing;
        }

        public void SetHold(int spy_id, int time, int start_time, int end_time, bool isForceClear)
        {
            Clear();

            SpyState = ExpeditionSpyState.Hold;
            SpyID = spy_id;
            Time = time;
            StartTime = start_time;
            EndTime = end_time;
            IsForceClear = isForceClear;

            // now and end_time are compared as Unix times.
            var now = TimeEx.NowUnixTime();
            if (now < end_time && !isForceClear)
            {
                State.Value = PlayingState.During;
                // The countdown covers the remaining span; for example, an end_time of 1000 with
                // now at 940 gives a 60-second timer.
                Timer = TimeEx.CreateTimer(end_time - now);
                Timer.Subscribe(remain => {
                    RemainSecond.Value = remain;
                    if (remain <= 0)
                    {
                        State.Value = PlayingState.WaitReceive;
                    }
                }).AddTo(disposable);
            }
            else
            {
                // An expired or force-cleared slot goes straight to WaitReceive, and RemainSecond
                // keeps the 0 it was created with.
                State.Value = PlayingState.WaitReceive;
            }
        }

        private void Clear()
        {
            // Dispose is reused here to release the previous objects, and fresh ones are created
            // after it, so the instance stays usable.
            Dispose();

            disposable = new CompositeDisposable();
            State = new ReactiveProperty<PlayingState>();
            RemainSecond = new IntReactiveProperty(0);
        }

        public void Dispose()
        {
            // The null checks are needed because these fields are unset until the first Clear.
            disposable?.Dispose();
            State?.Dispose();
            RemainSecond?.Dispose();
        }
    }
}
