using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Listeners kept per event; posting calls each with the sender and the param.
/// </summary>
public static class EventDispatcher
{
    public static readonly Dictionary<EventID, Action<Component, object>> listeners = new Dictionary<EventID, Action<Component, object>>();

    public static void RegisterListener(this Component listener, EventID eventID, Action<Component, object> callback)
    {
        listeners.TryGetValue(eventID, out Action<Component, object> callbacks);
        listeners[eventID] = callbacks + callback;
    }

    // An event nobody listens to is dropped.
    public static void PostEvent(this Component sender, EventID eventID, object param = null)
    {
        if (listeners.TryGetValue(eventID, out Action<Component, object> callbacks)) callbacks(sender, param);
    }
}
