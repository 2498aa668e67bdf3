/*
 * Contract for types that subscribe to and unsubscribe from events through two methods.
 */
using UnityEngine;

public interface IEventHandler
{
    void SubscribeEvents();

    void UnsubscribeEvents();
}
