/*
 * Rating prompt. The rate button opens the store page through IxviRo, records the rating, then
 * exits the same way as the Escape key or the exit button. Exiting plays a sound and then moves on
 * according to the current game mode.
 */
using UnityEngine;

public class RateSimple : GuiBehaviour
{
	private void Update()
	{
		// Escape, which is also the Android back button, counts as choosing exit.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.ExitOnClick();
		}
	}

	private void RateNowOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// The "market_url" property is used if set, otherwise the given store address.
		IxviRo.GetInstance().Rate(IxviRo.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.quaroteclimited.zombiedrive"));
		IxviRo.GetInstance().HasRated();
		// ExitOnClick plays the button sound again, so rating plays it twice.
		this.ExitOnClick();
	}

	private void ExitOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// Mission mode advances the level, going back to the main menu once the index reaches the last
		// spawner entry.
		if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
		{
			Game.instance.currentLevel++;
			// With 5 spawners, levels 0 to 3 start a new round, and reaching index 4 returns to
			// the menu.
			if (Game.instance.currentLevel < PrefabsList.instance.GetSpawners().Length - 1)
			{
				Game.instance.SetGameState(eGameState.Begin);
			}
			else
			{
				Game.instance.SetGameState(eGameState.MainMenu);
			}
		}
		if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
		{
			// Endless mode switches to the power-up selection screen before setting the main-menu
			// state.
			GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection, null);
			Game.instance.SetGameState(eGameState.MainMenu, false);
		}
	}
}
