/// <summary>
/// Moments that can trigger a match-3 tutorial, from finishing a swap to a full bonus.
/// </summary>
public enum Match3TutorialTrigger
{
    None,
    FinishSwap,
    MoveToTarget,
    TouchOnScreen,
    StartTurn,
    BonusFull,
}
