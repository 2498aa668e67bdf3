/*
 * Snap progress stages from no target (0) to finished (3).
 */
namespace SuperScrollView
{
    public enum SnapStatus
    {
        NoTargetSet = 0,
        TargetHasSet = 1,
        SnapMoving = 2,
        SnapMoveFinish = 3,
    }
}
