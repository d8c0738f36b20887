/*
 * Drives the world selection screen: on enable it shows the second world as open in Endless mode
 * or locked in Mission mode, and its handlers route either world to the next screen by mode.
 * Escape returns to the main menu while input is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Market;

public class GuiWorldSelectionController : GuiBehaviour {

  [SerializeField] GameObject world2Enabled;
  [SerializeField] GameObject locked;

  /// <summary>
  /// Other mode values change neither object, leaving whatever state they had before.
  /// </summary>
  private void OnEnable() {
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
      world2Enabled.SetActive(false);
      locked.SetActive(true);
    }
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless) {
      world2Enabled.SetActive(true);
      locked.SetActive(false);
    }
  }

  private void Update() {
    // Escape is only honoured while the inherited inputActive flag is set.
    if (inputActive) {
      if (Input.GetKeyDown(KeyCode.Escape)) {
        MenuOnClick();
      }
    }
  }

  /// <summary>
  /// Mission mode goes to level selection and Endless mode to power-up selection; both world
  /// handlers route identically.
  /// </summary>
  private void World1OnClick() {
    AudioController.instance.PlayButtonSound();
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
      GuiManager.instance.ChangeGUI(GUIType.LevelSelection, null);
    }
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless) {
      GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection, null);
    }

  }

  private void World2OnClick() {
    AudioController.instance.PlayButtonSound();
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
      GuiManager.instance.ChangeGUI(GUIType.LevelSelection, null);
    }
    if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless) {
      GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection, null);
    }
  }

  private void MenuOnClick() {
    AudioController.instance.PlayButtonSound();
    // Going back is done through the game state rather than a direct screen change.
    Game.instance.SetGameState(eGameState.MainMenu);
  }
}
