/// <summary>
/// Whether a Messenger broadcast requires at least one listener for the event.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
