/*
 * Schedules local notifications through NotificationsAdapter. Awake reads day counts, repeat
 * settings and a comma-separated list of enabled categories from IxviRo properties, with defaults.
 * Start turns the notification services on, sets initialized and schedules the inactivity notice.
 * Each later focus or resume schedules it again, which moves its delay forward from that moment.
 * The daily gift and starter pack notices are scheduled when callers ask, and only if their
 * category is in the enabled list.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationSchedduler : MonoBehaviour {
	/// <summary>
	/// One hour in milliseconds, 3,600,000. A day is 86,400,000, so the int products below stay in
	/// range only up to 24 days.
	/// </summary>
	private const int HOUR = 1000 * 3600;

	public static NotificationSchedduler instance
	{
		get {
			if (_instance == null)
				_instance = FindObjectOfType<NotificationSchedduler> ();
			return _instance;
		}	
	}
	private static NotificationSchedduler _instance;

	int inactivityDays;
	int starterPackDays;
	int dailyGiftRepeats;
	int dailyGiftRepeatMinutes;

	List<string> activeNotifications;
	bool initialized;


	void Awake()
	{
		inactivityDays = IxviRo.GetInstance ().GetIntProperty ("DaysToInactivityNotification", 3);
		dailyGiftRepeats = IxviRo.GetInstance ().GetIntProperty ("DailyGiftRepeats", 3);
		dailyGiftRepeatMinutes = IxviRo.GetInstance ().GetIntProperty ("DailyGiftRepeatMinutes", 60*24); // Default: 24 horas.
		starterPackDays = IxviRo.GetInstance ().GetIntProperty ("DaysToStarterPackEndNotification", 2);
		activeNotifications = new List<string>();
		// Entries are split on commas and not trimmed, so a name must match exactly; " DailyGift"
		// with a space would not match.
		activeNotifications.AddRange(IxviRo.GetInstance ().GetStringProperty ("notificationsCategoriesActive", "Inactivity,StarterPack,DailyGift").Split (','));

	}

	void Start()
	{
		NotificationsAdapter.GetInstance().setNotificationsServicesActive(true);
		initialized = true;
		CheckInactivityNofification(true);
	}

	/// <summary>
	/// The first delay is fixed at 24 hours. Repeats are given in minutes and turned into
	/// milliseconds; the default 1440 minutes gives 86,400,000.
	/// </summary>
	public void SetDailyGiftNotification(int day)
	{
		if (activeNotifications.Contains("DailyGift")) {
			NotificationsAdapter.GetInstance().updateNotification (
				"DailyGift",
				BxNativeLanguage.Instance.GetLanguageValue("lblNotificationTitle"),
				BxNativeLanguage.Instance.GetLanguageValue("lblDailyGiftNotification"),
				string.Empty,
				true,
				HOUR * 24,
				2,
				dailyGiftRepeats,
				60 * 1000 * dailyGiftRepeatMinutes,
				"ic_stat_notify_msg",
				"notificacion",
				null,
				8982030
			);
		}
	}

	/// <summary>
	/// The delay is (starterPackDuration − starterPackDays) days. Example: duration 7 and 2 days
	/// give 5 days, 432,000,000 ms. A duration of starterPackDays or less gives a delay of zero or
	/// less.
	/// </summary>
	public void SetStarterPackNofification(int starterPackDuration)
	{
		if (activeNotifications.Contains ("StarterPack")) {
			NotificationsAdapter.GetInstance ().updateNotification (
				"StarterPack",
				BxNativeLanguage.Instance.GetLanguageValue("lblNotificationTitle"),
				BxNativeLanguage.Instance.GetLanguageValue("lblBundleNotification"),
				string.Empty,
				true,
				HOUR * 24 * (starterPackDuration - starterPackDays),
				2,
				0,
				0L,
				"ic_stat_notify_msg",
				"notificacion",
				null,
				11184810
			);
		}

	}

	public void RemoveStarterPackNotification()
	{
		// Removal does not check the enabled list.
		NotificationsAdapter.GetInstance ().removeNotification ("StarterPack");
	}

	void OnApplicationFocus(bool focus)
	{
		CheckInactivityNofification (focus);
	}

	void OnApplicationPause(bool pause)
	{
		// A pause counts as losing focus, so only resuming schedules the notice again.
		CheckInactivityNofification (!pause);
	}

	/// <summary>
	/// Check and update inactivity notification
	/// </summary>
	/// <param name="focus">Is in focus, means the game is active</param>
	void CheckInactivityNofification(bool focus)
	{
		// The initialized flag blocks focus events that come before Start has turned the services
		// on.
		if (initialized && activeNotifications.Contains ("Inactivity") && focus) {
			NotificationsAdapter.GetInstance ().updateNotification (
				"Inactivity",
				BxNativeLanguage.Instance.GetLanguageValue("lblNotificationTitle"),
				BxNativeLanguage.Instance.GetLanguageValue("lblInactivityNotification"),
				string.Empty,
				false,
				HOUR * 24 * inactivityDays,
				2,
				0,
				0L,
				"ic_stat_notify_msg",
				"notificacion",
				null,
				11184810
			);
		}
	}

}
