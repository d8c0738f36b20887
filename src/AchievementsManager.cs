/*
 * Collects game events into pending achievement flags and sends them to the Google Play services
 * wrapper in batches. Start clears every flag and subscribes one handler per message type on
 * GameMessenger, and OnDestroy removes the same handlers. The handlers only set flags. Update adds
 * up frame time, and after more than five seconds ReportAchievements unlocks each flagged
 * achievement and clears its flag. Leaving the game flushes any pending flags at once and also
 * submits three leaderboard scores.
 */
using UnityEngine;
using GooglePlayGames;

public class AchievementsManager : MonoBehaviour {
	private bool _unlockAchievementDrift10000;
	private bool _swimmingCar;
	private bool _firstMission;
	private bool _noDamageMission;
	private bool _crashIACars20;
	private bool _destroyCar;
	
	/// <summary>
	/// Seconds added up since the last batch report, set back to zero once it passes five.
	/// </summary>
	private float _CheckAchievementsTimer;

	void Start () {
		_CheckAchievementsTimer = 0;
		_unlockAchievementDrift10000 = false;
		_swimmingCar = false;
		_firstMission = false;
		_noDamageMission = false;
		_crashIACars20 = false;
		_destroyCar = false;

		GameMessenger.AddListener (GameMessageType.drift, onDrift);
		GameMessenger.AddListener (GameMessageType.swimmingCar, onSwimmingCar);
		GameMessenger.AddListener (GameMessageType.firstMission, onFirstMission);
		GameMessenger.AddListener (GameMessageType.noDamageMission, onNoDamageMission);
		GameMessenger.AddListener (GameMessageType.crashIACars20, onCrashIACars20);
		GameMessenger.AddListener (GameMessageType.destroyCar, onDestroyCar);
		GameMessenger.AddListener (GameMessageType.exitIngame, onExitIngame);
	}

	void OnDestroy () {
		GameMessenger.RemoveListener (GameMessageType.drift, onDrift);
		GameMessenger.RemoveListener (GameMessageType.swimmingCar, onSwimmingCar);
		GameMessenger.RemoveListener (GameMessageType.firstMission, onFirstMission);
		GameMessenger.RemoveListener (GameMessageType.noDamageMission, onNoDamageMission);
		GameMessenger.RemoveListener (GameMessageType.crashIACars20, onCrashIACars20);
		GameMessenger.RemoveListener (GameMessageType.destroyCar, onDestroyCar);
		GameMessenger.RemoveListener (GameMessageType.exitIngame, onExitIngame);
	}

	void Update () {
		CheckTimerAchievements ();
	}

	/// <summary>
	/// Sends one unlock for each flag that is set and then clears it, so a flag raised several
	/// times between reports produces a single call.
	/// </summary>
	private void ReportAchievements() {
		if (_unlockAchievementDrift10000) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_DRIFT_10000_ID");
		} _unlockAchievementDrift10000 = false;

		if (_swimmingCar) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_SWIMMING_CAR_ID");
				_swimmingCar = false;
		}

		if (_firstMission) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_FIRST_MISSION_ID");
		} _firstMission = false;

		if (_noDamageMission) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_NO_DAMAGE_MISSION_ID");
		} _noDamageMission = false;

		if (_crashIACars20) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_CRASH_POLICE_CAR_ID");
		} _crashIACars20 = false;

		if (_destroyCar) {
				GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement ("ACHIEVEMENT_DESTROY_CAR_ID");
		} _destroyCar = false;
	}

	private void CheckTimerAchievements () {
		_CheckAchievementsTimer += Time.deltaTime;
		// The test is strictly greater than 5, so the report fires on the first frame past five
		// seconds. Any time beyond 5 is dropped rather than carried into the next interval.
		if (_CheckAchievementsTimer > 5) {
				_CheckAchievementsTimer = 0;
				ReportAchievements();				
		}
	}

	private void onNoDamageMission () {
		_noDamageMission = true;
	}

	private void onSwimmingCar () {
		_swimmingCar = true;
	}

	private void onFirstMission () {
		_firstMission = true;
	}

	/// <summary>
	/// Only a drift above 10000 sets the flag, so exactly 10000 does not. Smaller values leave an
	/// earlier flag as it was.
	/// </summary>
	private void onDrift (int i) {
		if (i > 10000) {
				_unlockAchievementDrift10000 = true;
		}
	}

	private void onCrashIACars20 (){
		_crashIACars20 = true;
	}

	private void onDestroyCar () {
		_destroyCar = true;		
	}

	/// <summary>
	/// Flushes pending achievements without waiting for the timer, then reports leaderboard scores.
	/// </summary>
	private void onExitIngame () {
		ReportAchievements ();
		ReportLeaderboards ();
	}

	private void ReportLeaderboards() {
		// A new Scores object is built on each call, and its three getters supply the total-score,
		// best-drift and distance leaderboards.
		Scores leaderboardScores = new Scores ();
		GooglePlayServicesHandler.Instance.ReportScore (leaderboardScores.getScore (), "LEADERBOARD_TOTAL_SCORE_ID");
		GooglePlayServicesHandler.Instance.ReportScore (leaderboardScores.getBestdrift (), "LEADERBOARD_BEST_DRIFT_ID");
		GooglePlayServicesHandler.Instance.ReportScore (leaderboardScores.getDistance (), "LEADERBOARD_DISTANCE_ID");
	}



}
