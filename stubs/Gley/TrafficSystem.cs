// Stand-in for Gley's Traffic System (Gley.TrafficSystem): the game only imports the namespace.
namespace Gley.TrafficSystem
{
    internal static class TrafficSystemNamespace { }
}
