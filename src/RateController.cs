/*
 * Runs a rating panel. Holding one of five star objects picks a score, lights that many stars and
 * reveals the rate button. Rating at or above _goodScore opens the store-link panel, and a lower
 * rating shows thanks. Exiting, by button or Escape, moves the game on: in mission mode to the
 * next level or the main menu, and in endless mode to power-up selection.
 */
using UnityEngine;

public class RateController : GuiBehaviour {

	[SerializeField] GameObject		StarsTitle;
	[SerializeField] GameObject		GoToGoogle;
	[SerializeField] GameObject		SendFeedback;
	[SerializeField] GameObject		Thanks;
	[SerializeField] GameObject[]	Stars;
	[SerializeField] GameObject		RateButton;

	/// <summary>
	/// With the default of 4, only four or five stars count as a good score.
	/// </summary>
	[SerializeField] int			_goodScore = 4;
	/// <summary>
	/// The score picked by the last star hold; 0 means none has been picked yet.
	/// </summary>
	int	_StarsGiven = 0;
	
	void Start()
	{
		initialize();
	}

	/// <summary>
	/// Resets the panel to the score-picking state; it runs on Start and every enable, so each
	/// showing starts fresh.
	/// </summary>
	void initialize() {
		StarsTitle.SetActive(true);
		GoToGoogle.SetActive(false);
		SendFeedback.SetActive(false);
		Thanks.SetActive(false);
		RateButton.SetActive(false);
		for( int i = 0; i < Stars.Length; i++) {
			Stars[i].SetActive(false);
		}
		_StarsGiven = 0;
	}
	
	public void OnAwake() {
		initialize();
	}
	
	public void OnEnable() {
		initialize();
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ExitOnClick();
		}
	}

	/// <summary>
	/// Each star handler indexes five slots, so Stars needs at least five entries.
	/// </summary>
	void star1OnPointerHold()
	{
		Stars[0].SetActive(true);	
		Stars[1].SetActive(false);	
		Stars[2].SetActive(false);	
		Stars[3].SetActive(false);
		Stars[4].SetActive(false);
		_StarsGiven = 1;
		RateButton.SetActive(true);
	}
	void star2OnPointerHold()
	{
		Stars[0].SetActive(true);	
		Stars[1].SetActive(true);	
		Stars[2].SetActive(false);	
		Stars[3].SetActive(false);
		Stars[4].SetActive(false);
		_StarsGiven = 2;
		RateButton.SetActive(true);
	}
	void star3OnPointerHold()
	{
		Stars[0].SetActive(true);	
		Stars[1].SetActive(true);	
		Stars[2].SetActive(true);	
		Stars[3].SetActive(false);
		Stars[4].SetActive(false);
		_StarsGiven = 3;
		RateButton.SetActive(true);
	}
	void star4OnPointerHold()
	{
		Stars[0].SetActive(true);	
		Stars[1].SetActive(true);	
		Stars[2].SetActive(true);	
		Stars[3].SetActive(true);
		Stars[4].SetActive(false);
		_StarsGiven = 4;
		RateButton.SetActive(true);
	}
	void star5OnPointerHold()
	{
		Stars[0].SetActive(true);	
		Stars[1].SetActive(true);	
		Stars[2].SetActive(true);	
		Stars[3].SetActive(true);
		Stars[4].SetActive(true);
		_StarsGiven = 5;
		RateButton.SetActive(true);
	}

	void RateOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// Three stars with the default _goodScore of 4 shows Thanks.
		if( _StarsGiven >= _goodScore ) {
			StarsTitle.SetActive(false);	
			GoToGoogle.SetActive(true);	
			SendFeedback.SetActive(false);	
			Thanks.SetActive(false);
		}
		else {
			StarsTitle.SetActive(false);	
			GoToGoogle.SetActive(false);	
			SendFeedback.SetActive(false);	
			Thanks.SetActive(true);
		}
	}
	
	void RateNowOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// The store address is read from the "market_url" property, with the literal as the second
		// argument; rating is recorded before the panel exits.
		IxviRo.GetInstance().Rate(IxviRo.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.solvedex.zombiedrive"));
		IxviRo.GetInstance().HasRated();
		ExitOnClick();
	}
	
	void SendFeedbackOnClick()
	{
		AudioController.instance.PlayButtonSound();
		IxviRo.GetInstance().SendFeedback();
		// After feedback, the thanks panel is shown, and the player leaves with Exit.
		ShowThanks();
	}
	
	void ShowThanks()
	{
		SendFeedback.SetActive(false);	
		Thanks.SetActive(true);
	}

	void ExitOnClick()
	{
		AudioController.instance.PlayButtonSound();
		if( GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
		{
			// currentLevel is incremented before the comparison, so it stays advanced even when
			// the main menu is chosen instead.
			if(++Game.instance.currentLevel < PrefabsList.instance.GetSpawners().Length - 1) 
			{
				Game.instance.SetGameState(eGameState.Begin);
			}
			else 
			{
				Game.instance.SetGameState(eGameState.MainMenu);
			}
		}
		// This is a separate check rather than an else, so any mode other than mission and endless
		// only plays the sound.
		if( GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
		{
			GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection);
			Game.instance.SetGameState(eGameState.MainMenu, false);
		}
	}
	

}
