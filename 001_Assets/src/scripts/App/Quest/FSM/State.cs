// A state of FiniteStateMachine: its outgoing transitions and the enter/update/exit calls the machine makes.
using System;
using System.Collections.Generic;

namespace Jallalio.FSM
{
    /// <summary>
    /// Subclasses must implement enter and exit; update is optional and does nothing by default.
    /// </summary>
    public abstract class State
    {
        /// <summary>
        /// Keeps the target state and a condition that is evaluated on every check, not just once.
        /// </summary>
        private class Transition : ITransition
        {
            private readonly Func<bool> condition;

            public Transition(State to, Func<bool> condition)
            {
                To = to;
                this.condition = condition;
            }

            public State To { get; }

            public bool CanTransit()
            {
                return condition();
            }
        }

        private readonly List<ITransition> transitions = new List<ITransition>();

        /// <summary>
        /// Exposes the list itself as read-only IEnumerable, without copying it.
        /// </summary>
        public IEnumerable<ITransition> Transitions => transitions;

        /// <summary>
        /// Returns this so calls can be chained; transitions keep the order they were added in,
        /// which is the priority UpdateState uses, and a duplicate becomes a second entry.
        /// </summary>
        public State SetTransition(State to, Func<bool> condition)
        {
            transitions.Add(new Transition(to, condition));
            return this;
        }

        public abstract void OnStateEnter(State from, ITransition via);

        public abstract void OnStateExit(State to, ITransition via);

        public virtual void OnStateUpdate()
        {
        }
    }
}
