// The Quest scene's state machine: QuestManager starts it on QuestStartPresenter and updates it every frame.
using System;
using System.Linq;

namespace Jallalio.FSM
{
    public class FiniteStateMachine : IDisposable
    {
        public State Current { get; private set; }

        /// <summary>
        /// Enters the initial state with a null from and a null via, so OnStateEnter overrides must
        /// accept nulls.
        /// </summary>
        public void StartFSM(State initial)
        {
            Current = initial;
            initial.OnStateEnter(null, null);
        }

        /// <summary>
        /// At most one transition per call: after the update, the first transition in SetTransition
        /// order whose condition holds wins, exit runs before Current changes, and enter receives
        /// the old state.
        /// </summary>
        public void UpdateState()
        {
            if (Current == null)
                return;

            Current.OnStateUpdate();

            var via = Current.Transitions.FirstOrDefault(t => t.CanTransit());
            if (via == null)
                return;

            var from = Current;
            from.OnStateExit(via.To, via);
            Current = via.To;
            Current.OnStateEnter(from, via);
        }

        public void Dispose()
        {
            // Only clears Current, so later UpdateState calls do nothing; no state is exited or
            // disposed.
            Current = null;
        }
    }
}
