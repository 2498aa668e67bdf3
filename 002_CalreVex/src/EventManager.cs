using System;
using System.Collections.Generic;

/// <summary>
/// Base of every message sent through EventManager.
/// </summary>
public class GameEvent
{
}

/// <summary>
/// Sends each raised event to the listeners registered for its exact type. A handler is registered
/// once however often it is added; one removed while an event is being raised is not called, and one
/// added then waits for the next raise.
/// </summary>
public class EventManager
{
    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    private sealed class Listener
    {
        public Delegate Handler;
        public Action<GameEvent> Invoke;
    }

    public static EventManager Instance { get; } = new EventManager();

    private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

    public void AddListener<T>(EventDelegate<T> handler) where T : GameEvent
    {
        if (!listeners.TryGetValue(typeof(T), out List<Listener> list))
            listeners[typeof(T)] = list = new List<Listener>();
        if (list.Exists(l => l.Handler.Equals(handler)))
            return;
        list.Add(new Listener { Handler = handler, Invoke = e => handler((T)e) });
    }

    public void RemoveListener<T>(EventDelegate<T> handler) where T : GameEvent
    {
        if (listeners.TryGetValue(typeof(T), out List<Listener> list))
            list.RemoveAll(l => l.Handler.Equals(handler));
    }

    public void Raise(GameEvent e)
    {
        if (e == null || !listeners.TryGetValue(e.GetType(), out List<Listener> list))
            return;
        foreach (Listener listener in list.ToArray())
        {
            if (list.Contains(listener))
                listener.Invoke(e);
        }
    }
}
