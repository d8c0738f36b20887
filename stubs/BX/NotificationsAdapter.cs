// Stand-in for the BX SDK's local-notifications adapter (global class).
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// No device notifications: scheduled notifications are kept in memory by id, so a later call
/// with the same id replaces the earlier one. The game is never opened from a notification.
/// </summary>
public class NotificationsAdapter
{
    /// <summary>
    /// What was scheduled under one id. Delays and repeat intervals are in milliseconds.
    /// </summary>
    public class Notification
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public long DelayMs { get; private set; }
        public int Repeats { get; private set; }
        public long RepeatMs { get; private set; }

        public Notification(string title, string text, long delayMs, int repeats, long repeatMs)
        {
            Title = title;
            Text = text;
            DelayMs = delayMs;
            Repeats = repeats;
            RepeatMs = repeatMs;
        }
    }

    private static NotificationsAdapter _instance;

    private readonly Dictionary<string, Notification> _scheduled = new Dictionary<string, Notification>();

    public static NotificationsAdapter GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NotificationsAdapter();
        }
        return _instance;
    }

    /// <summary>
    /// The scheduled notifications by id, read-only.
    /// </summary>
    public IReadOnlyDictionary<string, Notification> Scheduled
    {
        get { return new ReadOnlyDictionary<string, Notification>(_scheduled); }
    }

    public bool NotificationsServicesActive { get; private set; }

    public void setNotificationsServicesActive(bool active)
    {
        NotificationsServicesActive = active;
    }

    /// <summary>
    /// An empty string means the game was not opened from a notification.
    /// </summary>
    public string GameOpenedFromNotification()
    {
        return string.Empty;
    }

    /// <summary>
    /// Schedules (or replaces) the notification with this id. Only title, text, delay and repeats
    /// are kept; the icon, sound, colour and the other display options have no effect here (the
    /// names of those unused options are not known from the game and are only descriptive).
    /// </summary>
    public void updateNotification(string id, string title, string text, string subText, bool showTime,
        long delayMs, int priority, int repeats, long repeatMs, string icon, string sound, object extras, int color)
    {
        _scheduled[id] = new Notification(title, text, delayMs, repeats, repeatMs);
    }

    public void removeNotification(string id)
    {
        _scheduled.Remove(id);
    }
}
