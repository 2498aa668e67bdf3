/// <summary>
/// How a pooled item is notified: not at all, via an interface, SendMessage or BroadcastMessage.
/// </summary>
public enum PoolItemNotificationType
{
    None,
    Interface,
    SendMessage,
    BroadcastMessage
}
