/*
 * Runs the mission debrief screen. Activation fills the objectives, hides every button and
 * registers as an IxviRo listener. The buttons return only when onAdWinClosed calls ShowButtons,
 * which also opens the daily gift or a push. Deactivation destroys the objective buttons and
 * unregisters. NextOnClick either moves to the next level or, depending on IxviRo's rate values,
 * switches to a rate screen.
 */
using UnityEngine;

public class GuiMissionDebriefController : GuiBehaviour, IBXListener {	
	
	[SerializeField]
	private GameObject[] _buttons;
	
	[SerializeField]
	private GuiObjectiveDisplay objectiveDisplay;

	#region GuiBehaviour implementation

	public override void SetGuiActive(bool value)
	{
		if(value)
		{
			objectiveDisplay.Initialize();
			
			// The buttons stay hidden until onAdWinClosed fires while this screen is registered.
			foreach(GameObject button in _buttons)
			{
				button.SetActive(false);
			}
            IxviRo.GetInstance().AddListener(this);
		}
		else
		{
			objectiveDisplay.DestroyButtons();
            IxviRo.GetInstance().RemoveListener(this);
			
		}
		
		
		
		base.SetGuiActive(value);
	}

	#endregion 
	
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !GuiManager.instance.isPopupShowing && !GuiManager.instance.isOfferShowing && !GuiManager.instance.isStarterShowing)
		{
			BackOnClick();
		}
	}
	private void BackOnClick()
	{
		AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeGUI(GUIType.LevelSelection);
	}

	private void MenuOnClick()
	{
		AudioController.instance.PlayButtonSound();
		
		Game.instance.SetGameState(eGameState.MainMenu);
		
	}

	private void RestartOnClick()
	{
		AudioController.instance.PlayButtonSound();
		Game.instance.Init();
		Game.instance.SetGameState(eGameState.Begin);
	}

	private void NextOnClick()
	{
		AudioController.instance.PlayButtonSound();

        int simpleRate = IxviRo.GetInstance().GetIntProperty("simpleRate", 0);

        int rateType = 0;
        
        // IsRateAvailable decides the path: 0 continues play, 1 opens the Rate screen, and any
        // other value opens RateSimple. A simpleRate property of 1 forces RateSimple whenever
        // rating is available.
        rateType = IxviRo.GetInstance().IsRateAvailable();

        

        if (rateType == 0)
        {
            // currentLevel is incremented before the comparison and stays incremented on both
            // paths. With 10 spawners, level 7 becomes 8 (below 9) and begins, while level 8
            // becomes 9 and goes to the main menu.
            if (++Game.instance.currentLevel < PrefabsList.instance.GetSpawners().Length - 1)
            {
                Game.instance.SetGameState(eGameState.Begin);

            }
            else
            {
                Game.instance.SetGameState(eGameState.MainMenu);

            }
        }
        else
        {
            if (simpleRate == 1)
            {
                // The rate paths leave currentLevel unchanged. Game.UpdateTimeScale runs once the
                // rate screen has faded in.
                GuiManager.instance.ChangeGUI(GUIType.RateSimple,Game.instance.UpdateTimeScale);
            }
            else
            {
                if (rateType == 1)
                    GuiManager.instance.ChangeGUI(GUIType.Rate, Game.instance.UpdateTimeScale);
                else
                    GuiManager.instance.ChangeGUI(GUIType.RateSimple, Game.instance.UpdateTimeScale);
            }
        }
	}

    private void ShowButtons()
    {
        
        // _buttons[0] is hidden for the last levels. With 10 spawners, it hides from level 7
        // onwards.
        if (Game.instance.currentLevel >= PrefabsList.instance.GetSpawners().Length-3)
        {
            _buttons[0].SetActive(false);
        }
        else
        {
            _buttons[0].SetActive(true);
        } 
        _buttons[1].SetActive(true);
        _buttons[2].SetActive(true);
        // As on the main menu, the daily gift takes precedence, and a push is checked only when no
        // gift is due.
        if (Game.instance.CheckForDailyGift())
        {
            int day = PlayerPrefs.GetInt("ConsecutiveDays", 1);
            GuiManager.instance.ShowDailyGift("lblDailyGift", day, false, null, null, 1.5f);
        }
        else {
            GuiManager.instance.CheckForPush();
        }

        
    }


    #region CrossPromotion

    public void onAdLoadClosed() { }

    public void onAdWinClosed()
    {
        ShowButtons();
    }
    public void onAdLoseClosed() { }
    public void onAdExitClosed() { }
    public void onAdRewardedClosed(bool success) { }
    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp) { }
    #endregion
}
