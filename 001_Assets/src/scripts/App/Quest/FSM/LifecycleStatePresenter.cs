// A state that tells its first entry apart from every entry, as the Quest scene's presenters override them;
// subscriptions added to OnStateDisposable end when the state is left, those added to LifecycleDisposable when it is disposed.
using System;
using UniRx;

namespace Jallalio.FSM
{
    public abstract class LifecycleStatePresenter : State, IDisposable
    {
        private bool entered;

        protected CompositeDisposable LifecycleDisposable { get; } = new CompositeDisposable();

        protected CompositeDisposable OnStateDisposable { get; private set; } = new CompositeDisposable();

        protected LifecycleStatePresenter(FiniteStateMachine fsm)
        {
        }

        public override void OnStateEnter(State from, ITransition via)
        {
            if (!entered)
            {
                entered = true;
                OnFirstStateEnter(from, via);
            }
            OnEveryStateEnter(from, via);
        }

        public override void OnStateExit(State to, ITransition via)
        {
            OnEveryStateExit(to, via);
            OnStateDisposable.Dispose();
            OnStateDisposable = new CompositeDisposable();
        }

        public void Dispose()
        {
            LifecycleDisposable.Dispose();
            OnStateDisposable.Dispose();
        }

        protected virtual void OnFirstStateEnter(State from, ITransition via)
        {
        }

        protected virtual void OnEveryStateEnter(State from, ITransition via)
        {
        }

        protected virtual void OnEveryStateExit(State to, ITransition via)
        {
        }
    }
}
