namespace ValtaRa.FSM
{
    /// <summary>
    /// Behaviour of a state; constructing one attaches it to its owner state.
    /// </summary>
    public class FSMAction
    {
        public FSMAction(FSMState owner)
        {
            owner.AddAction(this);
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}
