namespace com.my.AStarPathfinding
{
    /// <summary>
    /// Pathfinding outcomes; NoWay is 0 and thus the default.
    /// </summary>
    public enum PathFindingCode
    {
        NoWay = 0,
        Walk,
        Fly,
        FallDown
    }
}
