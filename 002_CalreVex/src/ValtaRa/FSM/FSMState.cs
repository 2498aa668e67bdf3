/*
 * Keeps a state's actions in the order they were constructed and runs the chosen hook on each in
 * that order; FSM calls Run for exit, enter, update and destroy.
 */
using System.Collections.Generic;

namespace ValtaRa.FSM
{
    public class FSMState
    {
        private readonly List<FSMAction> actions = new List<FSMAction>();
        /// <summary>
        /// A second AddTransition with the same id replaces the earlier target.
        /// </summary>
        private readonly Dictionary<int, FSMState> transitions = new Dictionary<int, FSMState>();

        public int Id { get; }

        /// <summary>
        /// Internal, so code outside this assembly gets states from FSM.AddState.
        /// </summary>
        internal FSMState(int id)
        {
            Id = id;
        }

        /// <summary>Records which state a transition id leads to; FSM.ChangeToState does not consult it.</summary>
        public void AddTransition(int transition, FSMState target)
        {
            transitions[transition] = target;
        }

        internal void AddAction(FSMAction action)
        {
            actions.Add(action);
        }

        internal void Run(StateActionType type)
        {
            // Adding an action to this state while Run is looping throws, because the list is
            // walked with foreach.
            foreach (FSMAction action in actions)
            {
                switch (type)
                {
                    case StateActionType.OnEnter: action.OnEnter(); break;
                    case StateActionType.OnExit: action.OnExit(); break;
                    case StateActionType.OnUpdate: action.OnUpdate(); break;
                    case StateActionType.OnDestroy: action.OnDestroy(); break;
                }
            }
        }
    }
}
