/*
 * Internal byte enum of state hooks, from OnEnter = 1 to OnDestroy = 4.
 */
namespace ValtaRa.FSM
{
    internal enum StateActionType : byte
    {
        OnEnter = 1,
        OnExit,
        OnUpdate,
        OnDestroy,
    }
}
