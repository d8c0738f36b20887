/*
 * Lets the player pick mission or endless mode. Each choice stores the mode through
 * GuiManager.SetGameMode and moves to level selection or power-up selection. Escape, taken only
 * while inputActive, and the menu button go back to the MainMenu game state. When _caseB is set,
 * they instead reload car selection and hide all screens.
 */
using UnityEngine;

public class GuiModeSelectionController : GuiBehaviour 
{
	private void Update()
	{
		if(inputActive && Input.GetKeyDown(KeyCode.Escape))
		{
			MenuOnClick();
		}
	}
	
	private void MissionsOnClick()
	{
		AudioController.instance.PlayButtonSound();
		
		AnalyticsController.instance.SaveEvent("Mode","Selected","Missions", 1);
        GuiManager.instance.SetGameMode((int)eGameMode.Mission);

        AudioController.instance.PlayButtonSound();

        GuiManager.instance.ChangeGUI(GUIType.LevelSelection);

	}
	
	private void EndlessOnClick(PointerEventArgs eventArgs)
	{
		AudioController.instance.PlayButtonSound();
		AnalyticsController.instance.SaveEvent("Mode","Selected","Endless", 1);
        GuiManager.instance.SetGameMode((int)eGameMode.Endless);
		GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection);
	}
	
	private void MenuOnClick()
	{
		AudioController.instance.PlayButtonSound();
        if (GuiManager.instance._caseB == false)
        {
            Game.instance.SetGameState(eGameState.MainMenu);
        }
        else
        {
            GuiManager.instance.ChangeScene("SceneCarSelection");
            GuiManager.instance.ChangeGUI(GUIType.None);
        }
	}

	
}
