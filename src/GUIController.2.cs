/*
 * Swaps the active interface prefab when the game state changes, instantiating the new screen and
 * destroying the ones it replaces. Pause and the two states that resume play also mute or restore
 * the global audio volume.
 */
using UnityEngine;

public class GUIController : MonoBehaviour 
{
  [SerializeField] private GameObject GuiEndGameType;
  [SerializeField] private GameObject GuiInGameType;
  [SerializeField] private GameObject GuiInGameOptionsType;
  [SerializeField] private GameObject GuiMainMenuType;
  private GameObject _guiEndGame;
  private GameObject _guiInGame;
  private GameObject _guiInGameOptions;
  private GameObject _guiMainMenu;

  // Use this for initialization
  void Start () 
  {


  }

  public void ChangeGui(eGameState pState) 
  {
    switch (pState)
    {
    case eGameState.MainMenu:
      // Returning to the menu clears every other screen; volume is restored only if sound is
      // enabled in the configuration, otherwise it stays at its current level.
      _guiMainMenu = Instantiate(GuiMainMenuType, Vector3.zero, new Quaternion(0, 0, 0, 0));
      Destroy(_guiEndGame);
      Destroy(_guiInGame);
      Destroy(_guiInGameOptions);
			if(Configuration.Instance.getSound() == true){
				AudioListener.volume = 1;
			}
      break;
    // Only the in-game screen is removed here, so any other screen still alive remains alongside
    // the end screen.
    case eGameState.End:
      _guiEndGame = Instantiate(GuiEndGameType, Vector3.zero, new Quaternion(0, 0, 0, 0));
      Destroy(_guiInGame);
      break;
    case eGameState.Begin:
      _guiInGame = Instantiate(GuiInGameType, Vector3.zero, new Quaternion(0, 0, 0, 0));
      Destroy(_guiMainMenu);
      Destroy(_guiEndGame);
      Destroy(_guiInGameOptions);
			if(Configuration.Instance.getSound() == true){
				AudioListener.volume = 1; // hear everything (= background music)
			}
      break;
    // Pausing mutes everything and removes the in-game screen; Begin later re-creates it and
    // restores volume when sound is enabled.
    case eGameState.Pause:
      _guiInGameOptions = Instantiate(GuiInGameOptionsType, Vector3.zero, new Quaternion(0, 0, 0, 0));
      AudioListener.volume = 0; // don't hear anything (= no background music)
      Destroy(_guiInGame);
      break;
    }
  }

}
