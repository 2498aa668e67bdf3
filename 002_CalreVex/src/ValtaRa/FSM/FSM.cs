using System.Collections.Generic;

namespace ValtaRa.FSM
{
    /// <summary>
    /// States keyed by id; entering one runs its actions' OnEnter after the previous state's OnExit.
    /// ChangeToState moves to any state: the game jumps along paths it declares no transition for.
    /// </summary>
    public class FSM
    {
        private readonly string name;
        private readonly Dictionary<int, FSMState> states = new Dictionary<int, FSMState>();
        private FSMState current;

        public FSM(string name)
        {
            this.name = name;
        }

        public FSMState AddState(int id)
        {
            FSMState state = new FSMState(id);
            states[id] = state;
            return state;
        }

        public void Start(int id)
        {
            ChangeToState(states[id]);
        }

        public void ChangeToState(FSMState state)
        {
            current?.Run(StateActionType.OnExit);
            current = state;
            state.Run(StateActionType.OnEnter);
        }

        /// <summary>The current state's id, 0 before Start.</summary>
        public int GetCurrentState()
        {
            return current?.Id ?? 0;
        }

        public void Update()
        {
            current?.Run(StateActionType.OnUpdate);
        }

        public void Destroy()
        {
            foreach (FSMState state in states.Values)
                state.Run(StateActionType.OnDestroy);
            states.Clear();
            current = null;
        }

        public override string ToString()
        {
            return $"{name} ({GetCurrentState()})";
        }
    }
}
