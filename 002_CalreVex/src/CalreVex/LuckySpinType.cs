/*
 * How a lucky spin is paid for; Free is 0 and thus the default.
 */
namespace CalreVex
{
    public enum LuckySpinType : byte
    {
        Free = 0,
        WatchVideo,
        Ticket
    }
}
