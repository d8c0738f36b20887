/*
 * Runs the end-of-run screen. Activating it hides its buttons, registers the screen as an IxviRo
 * listener, refreshes the labels and reports the run's analytics. The buttons appear only once
 * onAdLoseClosed calls ShowButtons, so until then buttonsActive stays false and Escape does
 * nothing. The button callbacks then send the player to the main menu, a mission brief, power-up
 * selection or a rate screen, depending on game mode and rate availability.
 */
using UnityEngine;
using System;
using PathologicalGames;
using BX;
using UnityEngine.UI;

public class GuiEndGame : GuiBehaviour, IBXListener
{
	#region Setup

	[SerializeField] GameObject[] Buttons;

	[SerializeField] LabelsGuiEndGame labelController;

	/// <summary>
	/// Gates Escape handling. It is set true only in ShowButtons and is cleared each time the
	/// screen is activated.
	/// </summary>
	bool buttonsActive = false;

	// Use this for initialization
	void Start ()
	{
		buttonsActive = false;
	}

	/// <summary>
	/// Buttons are hidden on activation so the player cannot act before ShowButtons runs.
	/// Registration here is paired with removal in the else branch, so IxviRo callbacks reach this
	/// screen only while it is active.
	/// </summary>
	public override void SetGuiActive (bool value)
	{
		if(value) {
			buttonsActive = false;

			foreach(GameObject button in Buttons)
			{
				button.SetActive(false);
			}

			IxviRo.GetInstance ().AddListener (this);
			labelController.UpdateLabels ();

			
			SendAnalytics();
		}
		else
		{
			IxviRo.GetInstance ().RemoveListener(this);
		}
		
		
		base.SetGuiActive (value);

		// Runs on both activation and deactivation, after the base call.
		ContinuesManager.Instance.ResetCounter();

	}

	static System.Action<bool> ud;

	// Update is called once per frame
	void Update ()
	{
		// Escape acts as the main menu button only once the buttons are shown and no popup, offer
		// or starter overlay is up.
		if(Input.GetKeyDown(KeyCode.Escape) && buttonsActive && !GuiManager.instance.isPopupShowing && !GuiManager.instance.isOfferShowing && !GuiManager.instance.isStarterShowing) {
			btn_mainmenuOnClick();
		}
	}
	#endregion

	public void ShowButtons() {
		foreach(GameObject button in Buttons)
		{
			button.SetActive(true);
		}	

		buttonsActive = true;

		// A due daily gift takes priority; otherwise the push check runs, so one call never
		// triggers both. The gift day comes from ConsecutiveDays and defaults to 1 when unset.
		if(Game.instance.CheckForDailyGift()) {
			int dayDailyGift = PlayerPrefs.GetInt("ConsecutiveDays",1);
			GuiManager.instance.ShowDailyGift("lblDailyGift",dayDailyGift,false, null, null, 1.5f);
		}
		else { 
			GuiManager.instance.CheckForPush();
		}
	}

	#region Button Callbacks	
	void btn_restartOnClick ()
	{
		AudioController.instance.PlayButtonSound();

		// The run was paid and counted when it ended, before this screen showed.
		// The run is ended before the mode-specific state changes.
		Game.instance.SetGameState(eGameState.End, false);
		
		// Mission mode passes through MainMenu before opening the brief, then sets Begin.
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
			Game.instance.SetGameState(eGameState.MainMenu, false);
			GuiManager.instance.ChangeGUI(GUIType.MissionBrief, null);
			Game.instance.SetGameState(eGameState.Begin, false);
			
		}
		
		
		// When rateType is 0, the player goes straight to power-up selection and the main menu
		// state. Otherwise simpleRate 1 forces the simple rate screen, rateType 1 gives the full
		// one, and any other value falls back to simple. For example, rateType 1 with simpleRate 1
		// shows RateSimple.
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Endless) {
			
			int simpleRate = IxviRo.GetInstance().GetIntProperty("simpleRate", 0);
			int rateType = IxviRo.GetInstance().IsRateAvailable();
			
			if(rateType == 0) {
				GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection, null);
				Game.instance.SetGameState(eGameState.MainMenu, false);
			} else if(simpleRate == 1) {
				GuiManager.instance.ChangeGUI(GUIType.RateSimple, Game.instance.UpdateTimeScale);
			} else if(rateType == 1) {
				GuiManager.instance.ChangeGUI(GUIType.Rate, Game.instance.UpdateTimeScale);
			} else {
				GuiManager.instance.ChangeGUI(GUIType.RateSimple, Game.instance.UpdateTimeScale);
			}
			

		}
	}

	void btn_mainmenuOnClick ()
	{
		Game.instance.SetGameState (eGameState.MainMenu);
		
	}

	void btn_achievementsOnClick()
	{

		AnalyticsController.instance.SendScreen("Achievements");
		
		
		// Without a login, achievements open only after a successful login callback; a failed
		// login only writes a log line.
		if(!ZombieGooglePlayGames.Instance.isLogedIn)
		{
			ZombieGooglePlayGames.Instance.Login((success) => {
				if (success)
				{
					ZombieGooglePlayGames.Instance.ShowAchievements();
				}
				else
				{
					Debug.Log("Not Connected to Google Play");
				}
			});
		}
		else
		{
			ZombieGooglePlayGames.Instance.ShowAchievements();
		}
	}		
	#endregion
	#region Analytics
	
	void SendAnalytics()
	{
		AnalyticsController.instance.StopFPSMeter();
		
		// Each revive and power-up counter is reported only when it is above zero.
		if(Game.instance.rewardedRevives > 0)
			AnalyticsController.instance.SaveEvent("Continue", "Continue", ReviveMethod.RewardedAd.ToString(), Game.instance.rewardedRevives);
		
		if(Game.instance.cashRevives > 0)
			AnalyticsController.instance.SaveEvent("Continue", "Continue", ReviveMethod.Cash.ToString(), Game.instance.cashRevives);
		
		if(Game.instance.pulsesUsed > 0)
			AnalyticsController.instance.SaveEvent("Power-Ups", "Used", "Tesla Pulse", Game.instance.pulsesUsed);
		
		if(Game.instance.medkitsUsed > 0)
			AnalyticsController.instance.SaveEvent("Power-Ups", "Used", "Repair Kit", Game.instance.medkitsUsed);
		
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
		{
			// The level label is built from currentLevel, so level 3 gives "W1 - L3".
			AnalyticsController.instance.SaveEvent("Levels", "Lost", "W1 - L" + Game.instance.currentLevel, 1);
			AnalyticsController.instance.StopMissionPlay();
		}
		
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
		{
			AnalyticsController.instance.SaveEvent("Endless", "Finalized", "Total Score", (long)Game.instance.TotalScore);		
			AnalyticsController.instance.SaveEvent("Endless", "Finalized", "Distance", (long)Game.instance.distance);	
			AnalyticsController.instance.SaveEvent("Endless", "Finalized", "Checkpoints", Game.instance.checkpointCount);	
			AnalyticsController.instance.StopEndlessPlay();
		}	
	}

	#endregion


    public void onAdLoadClosed()
    {
    }

    public void onAdWinClosed()
    {
    }

    /// <summary>
    /// This is the only ad callback with a body: the end screen's buttons appear when the lose ad
    /// closes.
    /// </summary>
    public void onAdLoseClosed()
    {
        ShowButtons();
    }

    public void onAdExitClosed()
    {
    }

    public void onAdRewardedClosed(bool success)
    {
    }

    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
    {
    }
}
