/*
 * Shows the mission brief. Activation builds the objective display, and deactivation destroys its
 * buttons, both before the base toggle. Escape and Back return to level selection. PlayOnClick
 * logs the level start, resets the revive cost, starts play through Game and turns on the daily
 * gift check that runs when popups close.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiMissionBriefController : GuiBehaviour {	

	[SerializeField]
	private GuiObjectiveDisplay objectiveDisplay;

	#region GuiBehaviour implementation

	public override void SetGuiActive(bool value)
	{	
		if(value)
		{
			objectiveDisplay.Initialize();
		}
		else
		{
			objectiveDisplay.DestroyButtons();
		}
		
		base.SetGuiActive(value);
	}

	#endregion 
	
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackOnClick();
		}
	}
	
	/// <summary>
	/// Back to the Level Selection screen
	/// </summary>
	private void BackOnClick()
	{
		AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeGUI(GUIType.LevelSelection);
		
	}

	private void PlayOnClick()
	{
        // The event label joins a fixed prefix with the level index; level 4 gives "W1 - L4".
        AnalyticsController.instance.SaveEvent("Levels","Initialized","W1 - L" + Game.instance.currentLevel, 1);

        AnalyticsController.instance.StartFPSMeter();
        AnalyticsController.instance.StartMissionPlay();
		AudioController.instance.PlayButtonSound();
        Game.instance.ResetReviveCost();
        Game.instance.SetGameState(eGameState.Play);
        if (PlayerPrefs.GetInt("CanShowDailyGift", 0) == 0)
        {
            PlayerPrefs.SetInt("CanShowDailyGift", 1);
        }

	}


}
