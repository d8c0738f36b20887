#define USE_UNITY_MESSENGER

using System.Linq;

/// <summary>
/// Static front for handlers with no argument, keyed by event name string. Registration, removal
/// and lookup all go through MessengerInternal.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// Registers the listener without any args.
    /// </summary>
    /// <param name="eventType">Event type it will register handler to.</param>
    /// <param name="handler">The method that will be called.</param>
    public static void AddListener(string eventType, System.Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Registers the listener with a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type it will register handler to.</param>
    /// <param name="handler">The method that will be called.</param>
    public static void AddListener<TReturn>(string eventType, System.Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Removes the listener without any args.
    /// </summary>
    public static void RemoveListener(string eventType, System.Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Removes the listener with a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type it will remove handler from.</param>
    /// <param name="handler">The method that will be called.</param>
    public static void RemoveListener<TReturn>(string eventType, System.Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Invokes the listener's methods without any args.
    /// </summary>
    /// <param name="eventType">Event type to broadcast.</param>
    public static void Broadcast(string eventType)
    {
        // The short Broadcast overloads forward with MessengerInternal.DEFAULT_MODE.
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Invokes the listener's methods with a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="returnCall">The additional specified callback.</param>
    public static void Broadcast<TReturn>(string eventType, System.Action<TReturn> returnCall)
    {
        Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Invokes the listener's methods without any args.
    /// </summary>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="mode">The broadcast mode.</param>
    public static void Broadcast(string eventType, MessengerMode mode)
    {
        // OnBroadcasting runs with the mode before any handler is looked up or called.
        MessengerInternal.OnBroadcasting(eventType, mode);

        // Handlers are fetched as System.Action. When the list is null, no handler is called.
        var listeners = MessengerInternal.GetInvocationList<System.Action>(eventType);
        if (listeners != null)
        {
            foreach (var handler in listeners)
                handler();
        }
    }


    /// <summary>
    /// Invokes the listeners methods with a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="returnCall">The additional specified callback.</param>
    /// <param name="mode">The broadcast mode.</param>
    public static void Broadcast<TReturn>(string eventType, System.Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var listeners = MessengerInternal.GetInvocationList<System.Func<TReturn>>(eventType);
        // Select is lazy and the foreach drives it, so each listener runs in list order and
        // returnCall receives its result before the next listener runs. Cast<TReturn> receives
        // values already of TReturn and leaves them as they are.
        foreach (var result in listeners.Select(del => del()).Cast<TReturn>())
            returnCall(result);
    }
}

/// <summary>
/// Strongly-typed messenger. Supports event handlers with one arguments.
/// </summary>
public static class Messenger<T>
{
    /// <summary>
    /// Registers the listener with one argument.
    /// </summary>
    /// <param name="eventType">Event type it will register handler to.</param>
    /// <param name="handler">The method that will be called.</param>
    public static void AddListener(string eventType, System.Action<T> handler)
    {
        // Messenger<T> forwards to the same MessengerInternal as Messenger, with handlers that
        // take one argument of type T.
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Registers the listener with one argument and has a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type it will register handler to.</param>
    /// <param name="handler">The method that will be called.</param> 
    public static void AddListener<TReturn>(string eventType, System.Func<T, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Removes the listener with one arguments.
    /// </summary>
    /// <param name="eventType">Event type it will remove handler from.</param>
    /// <param name="handler">The method that will be called.</param> 
    public static void RemoveListener(string eventType, System.Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Removes the listener with one argument and has a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type it will remove handler from.</param>
    /// <param name="handler">The method that will be called.</param> 
    public static void RemoveListener<TReturn>(string eventType, System.Func<T, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Invokes the listener`s methods with one argument.
    /// </summary>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="arg1">The argument passed to the listeners.</param>
    public static void Broadcast(string eventType, T arg1)
    {
        // Uses DEFAULT_MODE. arg1 is passed unchanged to every handler.
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Invokes the listener`s methods with one argument with a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="arg1">The argument passed to the listeners.</param>
    /// <param name="returnCall">The additional specified callback.</param>
    public static void Broadcast<TReturn>(string eventType, T arg1, System.Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Invokes the listener`s methods with one argument.
    /// </summary>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="arg1">The argument passed to the listeners.</param>
    /// <param name="mode">The broadcast mode.</param>
    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        // OnBroadcasting runs with the mode before the handlers are fetched.
        MessengerInternal.OnBroadcasting(eventType, mode);

        var listeners = MessengerInternal.GetInvocationList<System.Action<T>>(eventType);
        // Every listener receives the same arg1, in list order.
        foreach (var handler in listeners)
            handler(arg1);
    }


    /// <summary>
    /// Invokes the listener`s methods with one argument and has a return value.
    /// </summary>
    /// <typeparam name="TReturn">The 1st type parameter.</typeparam>
    /// <param name="eventType">Event type to broadcast.</param>
    /// <param name="arg1">The argument passed to the listeners.</param>
    /// <param name="returnCall">The additional specified callback.</param>
    /// <param name="mode">The broadcast mode.</param>
    public static void Broadcast<TReturn>(string eventType, T arg1, System.Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var listeners = MessengerInternal.GetInvocationList<System.Func<T, TReturn>>(eventType);
        // Each listener is called with arg1, and its result reaches returnCall before the next
        // listener runs, since the foreach pulls results lazily.
        foreach (var result in listeners.Select(del => del(arg1)).Cast<TReturn>())
            returnCall(result);
    }
}
