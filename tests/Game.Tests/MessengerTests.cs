/*
 * Checks the static Messenger event hub. Listeners with no argument, with one int, or with a
 * result are added under an event name and called in the order they were added. The result of a
 * Func listener goes to the callback passed to Broadcast. Broadcasting to an event with no
 * listener throws InvalidOperationException unless MessengerMode.DONT_REQUIRE_LISTENER is given.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
    [Fact]
    public void BroadcastCallsTheListenersOfTheEventWithItsArgumentAndPassesOnTheirResults()
    {
        var calls = new List<string>();
        Action first = () => calls.Add("first");
        Action second = () => calls.Add("second");
        Action<int> withArgument = n => calls.Add("got " + n);
        Func<int, string> withResult = n => "twice " + (n * 2);

        Messenger.AddListener("started", first);
        Messenger.AddListener("started", second);
        Messenger<int>.AddListener("scored", withArgument);
        Messenger<int>.AddListener("doubled", withResult);
        Messenger.Broadcast("started");
        Messenger<int>.Broadcast("scored", 7);
        // withResult turns 4 into "twice 8", and calls.Add receives it as the callback.
        Messenger<int>.Broadcast<string>("doubled", 4, calls.Add);
        Messenger.RemoveListener("started", first);
        Messenger.Broadcast("started");

        Assert.Equal(new[] { "first", "second", "got 7", "twice 8", "second" }, calls);

        // Removing every listener leaves the shared tables empty for later tests. Broadcasting
        // started then throws, as for an event never listened to.
        Messenger.RemoveListener("started", second);
        Messenger<int>.RemoveListener("scored", withArgument);
        Messenger<int>.RemoveListener("doubled", withResult);
        Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("started"));
    }

    [Fact]
    public void AnEventWithNoListenerIsAnErrorOnlyInTheModeThatRequiresOne()
    {
        Assert.Throws<InvalidOperationException>(() => Messenger<int>.Broadcast("nobody", 1));

        // Each overload is tried, with and without an argument and with and without a result
        // callback.
        Messenger.Broadcast("nobody", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast<int>("nobody", r => { }, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int>.Broadcast("nobody", 1, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int>.Broadcast<int>("nobody", 1, r => { }, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
