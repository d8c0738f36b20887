using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Listener table behind Messenger and Messenger&lt;T&gt;: one combined delegate per event name.
/// All listeners of an event must have the same delegate type.
/// </summary>
public static class MessengerInternal
{
    /// <summary>
    /// Mode of the broadcasts that name none: an event with no listener is an error.
    /// </summary>
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    /// <summary>
    /// Adds the handler after those already listening. A handler of another delegate type than the
    /// event's listeners throws ArgumentException.
    /// </summary>
    public static void AddListener(string eventType, Delegate handler)
    {
        Delegate listeners;
        eventTable.TryGetValue(eventType, out listeners);
        eventTable[eventType] = Delegate.Combine(listeners, handler);
    }

    /// <summary>
    /// Removes the last registration of the handler; the event is forgotten when none is left.
    /// </summary>
    public static void RemoveListener(string eventType, Delegate handler)
    {
        Delegate listeners;
        if (eventTable.TryGetValue(eventType, out listeners))
        {
            listeners = Delegate.Remove(listeners, handler);
            if (listeners == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = listeners;
            }
        }
    }

    /// <summary>
    /// Called before each broadcast; throws in REQUIRE_LISTENER mode when the event has no listener.
    /// </summary>
    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new InvalidOperationException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventType));
        }
    }

    /// <summary>
    /// The event's listeners in the order added, or none when it has none. Throws
    /// InvalidCastException when they are not of type TDelegate.
    /// </summary>
    public static IEnumerable<TDelegate> GetInvocationList<TDelegate>(string eventType)
    {
        Delegate listeners;
        if (eventTable.TryGetValue(eventType, out listeners))
        {
            return listeners.GetInvocationList().Cast<TDelegate>().ToList();
        }
        return new List<TDelegate>();
    }
}
