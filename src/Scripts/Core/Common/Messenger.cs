// Named events between scenes and pop-ups ("event_unlock_levels", "event_unlock_full", "event_replace_scene").
using System.Collections.Generic;

/// <summary>
/// Handlers take no arguments, so an event carries only its name.
/// </summary>
public delegate void Callback();

public static class Messenger
{
    static Dictionary<string, Callback> _events = new Dictionary<string, Callback>();

    public static void AddListener(string eventType, Callback handler)
    {
        Callback d;
        _events.TryGetValue(eventType, out d);
        // A missing key yields null, and null plus a handler is just that handler; adding the same
        // handler twice makes it run twice.
        _events[eventType] = d + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Callback d;
        if (!_events.TryGetValue(eventType, out d))
            return;
        d -= handler;
        // The key is dropped when its last handler goes, so broadcasting that event then does
        // nothing.
        if (d == null)
            _events.Remove(eventType);
        else
            _events[eventType] = d;
    }

    public static void Broadcast(string eventType)
    {
        Callback d;
        if (_events.TryGetValue(eventType, out d))
            d();
    }
}
