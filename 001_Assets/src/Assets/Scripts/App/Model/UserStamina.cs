/*
 * Derives stamina from the server's recovery-end time. Update turns that time into whole seconds
 * remaining, never below zero, and pushes the value into _timeToMax. Each new value switches
 * TotalRecoverTimeSec onto a fresh countdown. Stamina is the maximum minus one point for every
 * started 180 seconds still to recover, plus the server's bonus. For example, with a maximum of 10
 * and 400 seconds left, the result is FloorToInt(10 - 2.22) = 7.
 */
using System;
using UniRx;
using Spy.Common;
using System.Linq;
using UnityEngine;
using Jallalio.Home.Expedition;
using UnityEngine.UI;

namespace Jallalio.Model
{
    public class UserStamina : IDisposable
    {
        public ReadOnlyReactiveProperty<int> CurrentStamina;
        public ReadOnlyReactiveProperty<int> TotalRecoverTimeSec;
        public ReadOnlyReactiveProperty<int> NextRecoverTimeSec;

        private ReactiveProperty<int> _timeToMax = new ReactiveProperty<int>();
        private Subject<Unit> onUpdate = new Subject<Unit>();
        private int addStamina;
        private CompositeDisposable disposables;

        public UserStamina()
        {
            TotalRecoverTimeSec = _timeToMax.Select(TimeEx.CreateTimer).Switch().ToReadOnlyReactiveProperty();

            // With 400 seconds left, this gives 40 seconds until the next point.
            NextRecoverTimeSec = TotalRecoverTimeSec.Select(sec => sec % 180).ToReadOnlyReactiveProperty();

            // Merging onUpdate forces a recompute when only the bonus has changed;
            // DistinctUntilChanged then suppresses repeated values.
            CurrentStamina = TotalRecoverTimeSec
                .Merge(onUpdate.Select(_ => TotalRecoverTimeSec.Value))
                .Select(sec => Mathf.FloorToInt(LocalUser.Instance.MaxStamina.Value - (sec / 180f)) + addStamina)
                .DistinctUntilChanged()
                .ToReadOnlyReactiveProperty();
        }

        public void Update(TUserWorker t_user_worker)
        {
            var serverTime = TimeEx.UnixTimeToDateTime(t_user_worker.RecoverEndTime);
            var now = TimeEx.NowDateTime();
            var toSec = Mathf.Max((int)(serverTime - now).TotalSeconds, 0); 
            _timeToMax.Value = toSec;
            // The bonus is assigned before onUpdate fires, so the forced recompute uses the new
            // value.
            addStamina = t_user_worker.AddWorker;
            onUpdate.OnNext(Unit.Default);
        }

        public void Dispose()
        {
            CurrentStamina.Dispose();
            TotalRecoverTimeSec.Dispose();
            NextRecoverTimeSec.Dispose();
            onUpdate.Dispose();
            _timeToMax.Dispose();
        }
    }
}
