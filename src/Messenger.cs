using System;
using System.Collections.Generic;

/// <summary>
/// Named events without arguments; DispatchEvent calls the listeners at once.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        Action listeners;
        m_events.TryGetValue(eventType, out listeners);
        m_events[eventType] = listeners + handler;
    }

    /// <summary>
    /// A handler that was never added is ignored.
    /// </summary>
    public static void RemoveListener(string eventType, Action handler)
    {
        Action listeners;
        if (m_events.TryGetValue(eventType, out listeners))
        {
            m_events[eventType] = listeners - handler;
        }
    }

    public static void DispatchEvent(string eventType)
    {
        Action listeners;
        if (m_events.TryGetValue(eventType, out listeners) && listeners != null)
        {
            listeners();
        }
    }
}
