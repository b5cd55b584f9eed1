// A state that tells its first entry apart from every entry, as the Quest scene's presenters override them.
namespace Jallalio.FSM
{
    public abstract class LifecycleStatePresenter : State
    {
        private bool entered;

        protected LifecycleStatePresenter(FiniteStateMachine fsm) : base(fsm)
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
