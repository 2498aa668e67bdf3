// Stand-in for the myTracker SDK (Mycom.Tracker.Unity): the game only imports the namespace; nothing is tracked.
namespace Mycom.Tracker.Unity
{
    internal static class TrackerNamespace { }
}
