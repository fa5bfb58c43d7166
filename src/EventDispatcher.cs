/*
 * Keeps one combined delegate per event name. Adding chains the new listener after the earlier
 * ones. Dispatching calls them all in order with the data, and does nothing for a name with no
 * listeners.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件分发
/// </summary>
public class EventDispatcher
{
    private Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();

    public void AddEventListener(string type, Action<object> listener)
    {
        Action<object> current;
        listeners.TryGetValue(type, out current);
        // On the first add, current is null and null + listener gives just listener; adding the
        // same listener twice makes it run twice per dispatch.
        listeners[type] = current + listener;
    }

    public void DispatchEventWith(string type, object data)
    {
        Action<object> listener;
        if (listeners.TryGetValue(type, out listener))
        {
            listener(data);
        }
    }
}
