/*
 * Contracts for Graphy UI modules whose screen position or state can be set through
 * GraphyManager's nested enums.
 */
namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);
    }

    public interface IModifiableState
    {
        void SetState(GraphyManager.ModuleState newState, bool silentUpdate);
    }
}
