/*
 * Coordinates which GuiBehaviour screen is shown. GUIs is indexed by (int)GUIType. ChangeGUI
 * records the previous and new type, then ChangeGUIRoutine fades out the active screen, activates
 * the target, fades it in, and only then enables its input and runs the callback. The popup,
 * starter pack and offer panels live outside GUIs: showing one turns off the current screen's
 * input, and OnPopupClosed turns it back on. It also grants daily gift rewards, forwards HUD
 * limits to every HUDController found among the screens, dispatches pushes, and loads scenes
 * behind a curtain fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiManager : MonoBehaviour
{
	#region Inspector

    /// <summary>
    /// The array order must match GUIType values, since every lookup uses (int)GUIType.
    /// GUIType.None is always checked or skipped before indexing.
    /// </summary>
    [SerializeField]
    private GuiBehaviour[] GUIs;

    [SerializeField]
    private GUIPopup GUIPopup;
    [SerializeField]
    private StarterPack GUIStarterPack;
    [SerializeField]
    private GuiOffer GUIOffer;


	[SerializeField]
	private GUIAnimationController sceneCurtain;

	#endregion


    /// <summary>
    /// Only one step back is remembered. ChangeGUIBack leaves _backGUI unchanged, so a second call
    /// targets the same screen again.
    /// </summary>
    private GUIType _backGUI = GUIType.None;
	/// <summary>
	/// ChangeGUI sets this at once, so it names the target screen even while the fade-out of the
	/// old one is still running.
	/// </summary>
	private GUIType _currentGUI = GUIType.None;

	//GuiHUD reference needed for enabling/disabling masks
	private List<HUDController> HUDs;
	/// <summary>
	/// These hold the last values passed to LimitHUD. Setting the public properties changes only
	/// these copies, not the HUDControllers.
	/// </summary>
	private bool _movementEnabled;
	private bool _fireEnabled;
	private bool _reloadEnabled;
	private bool _pauseEnabled;

    //Game mode aux variable
	private int _gameMode = -1;

	private static GuiManager _instance;

	[SerializeField]
    private Camera _guiCamera;

    /// <summary>
    /// When true, the mode selection menu button reloads car selection instead of going to the main
    /// menu. The garage sets it before it loads the main menu scene, so it outlives a scene's
    /// GuiManager.
    /// </summary>
    public bool _caseB { get { return s_caseB; } set { s_caseB = value; } }
    static bool s_caseB;

    public bool _loginShown = false;


	#region Properties

	public bool movementEnabled{ get{ return _movementEnabled; 	} set{ _movementEnabled = value; } }

	public bool fireEnabled{ get{ return _fireEnabled; 	} set{ _fireEnabled = value; } }

	public bool reloadEnabled{ get{ return _reloadEnabled; } set{ _reloadEnabled = value; } }

	public bool pauseEnabled{ get{ return _pauseEnabled; } set{ _pauseEnabled = value; } }

    /// <summary>
    /// Screens read this to avoid opening an Escape popup over one that is already shown.
    /// </summary>
    public bool isPopupShowing {
        get { return GUIPopup.activeInHierarchy; }
    }
    
    public bool isOfferShowing {
        get { return GUIOffer.activeInHierarchy; }
    }

    public bool isStarterShowing
    {
        get { return GUIStarterPack.activeInHierarchy; }
    }

	/// <summary>
	/// The search runs only while the cache is null. Unity's == also treats a destroyed object as
	/// null, so after a scene change destroys the old manager, the next access searches again.
	/// </summary>
	public static GuiManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GuiManager)) as GuiManager;
			}

			return _instance;
		}
	}

	public GUIType currentGUI
	{
		get{ return _currentGUI; 	}

		set{ _currentGUI = value;	}
	}

	public Camera guiCamera{ get{ return _guiCamera; } set{ _guiCamera = value; } }

	#endregion

    public void SetCaseB(bool value) {
        _caseB = value;
    }
	
	/// <summary>
	/// Every screen starts hidden, so nothing is shown until the first ChangeGUI. Each
	/// HUDController found on a screen is kept for LimitHUD and the medkit calls.
	/// </summary>
	private void Awake()
	{ 
		HUDs = new List<HUDController>();

		foreach(GuiBehaviour gui in GUIs)
		{
			gui.SetGuiActive(false);
			
			HUDController hud = gui.GetComponent<HUDController>();
			
			if(hud)
			{
				HUDs.Add(hud);
			}
		}
        // Hidden without OnPopupClosed, whose daily gift check would use up a due gift before
        // the main menu asks for it.
        GUIStarterPack.SetGuiActive(false);
        GUIOffer.SetGuiActive(false);
        GUIPopup.SetGuiActive(false);
	}

	/// <summary>
	/// The screen at that index must carry a GuiController, because GetComponent returns null
	/// otherwise and the assignment would throw.
	/// </summary>
	public void AttachListener(GUIType gui, GameObject listener)
	{
		GUIs[(int)gui].GetComponent<GuiController>().Listener = listener;
	}

	/// <summary>
	/// Applies the limits to every collected HUD and keeps copies, so the manager's properties
	/// report the last limits applied.
	/// </summary>
	public void LimitHUD(bool movement, bool fire, bool reload, bool pause)
	{
		foreach(HUDController hud in HUDs) 
		{
			hud.movementEnabled = movement;
			hud.fireEnabled = fire;
			hud.reloadEnabled = reload;
			hud.pauseEnabled = pause;
		}

		_movementEnabled = movement;
		_fireEnabled = fire;
		_reloadEnabled = reload;
		_pauseEnabled = pause;
	}

	public void EnableMedkit()
	{
		foreach(HUDController hud in HUDs) 
		{
			hud.EnableMedkit();
		}
	}

	public void DisableMedkit()
	{
		foreach(HUDController hud in HUDs) 
		{
			hud.DisableMedkit();
		}
	}
	
	/// <summary>
	/// If the EndGame screen has no GuiEndGame, nothing is shown and no analytics screen is sent.
	/// </summary>
	public void ShowEndGameButtons()
	{
		GuiEndGame guiEndGame = GUIs[((int)GUIType.EndGame)].GetComponent<GuiEndGame>();
		
		if(guiEndGame)
		{
			guiEndGame.ShowButtons();

            AnalyticsController.instance.SendScreen(GUIType.EndGame.ToString());
		}
	}  

		
	
    /// <summary>
    /// Bundles and IAP offers reuse the starter pack panel. Push types not listed in the switch
    /// show nothing.
    /// </summary>
    public void CheckForPush()
    {
        switch (PushesManager.Instance.GetNextPush())
        {
            case ePushType.StarterPack1:
                ShowStarterPack(1);
                break;
            case ePushType.StarterPack2:
                ShowStarterPack(2);
                break;
            case ePushType.Bundle1:
                ShowBundle(3);
                break;
            case ePushType.normalIAP:
                ShowOffer(PushesManager.Instance.currentNormalIAP);
                break;
            case ePushType.IAPOffer:
                ShowIAPOffer(PushesManager.Instance.currentIAPOffer);
                break;
        }
    }

    
    /// <summary>
    /// Rewards are granted and saved as soon as the popup is shown, not when it is accepted. For
    /// example, day 3 gives 5 repair kits, 12 pulses and 10000 cash. A day outside 1 to 5 grants
    /// nothing but still advances the counter.
    /// </summary>
    public void ShowDailyGift(string messageID, int day, bool showCancel = true, System.Action acceptCallback = null, System.Action cancelCallback = null, float scale = 2f)
    {
        
        
        GUIPopup.ShowPopup(messageID, day, showCancel, acceptCallback, cancelCallback, scale);

        switch (day)
        {
            case 1:
                ZombieStore.instance.Give("repairKit", 2);
                ZombieStore.instance.Give("pulse", 5);
                break;
            case 2:
                ZombieStore.instance.Give("repairKit", 3);
                ZombieStore.instance.Give("pulse", 7);
                ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), 5000);
                break;
            case 3:
                ZombieStore.instance.Give("repairKit", 5);
                ZombieStore.instance.Give("pulse", 12);
                ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), 10000);
                break;
            case 4:
                ZombieStore.instance.Give("repairKit", 8);
                ZombieStore.instance.Give("pulse", 20);
                ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), 25000);
                break;
            case 5:
                ZombieStore.instance.Give("repairKit", 12);
                ZombieStore.instance.Give("pulse", 30);
                ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), 50000);
                break;
            default:
                break;
        }

        //Save
        ZombieStore.instance.Save();

        //Set next Day
        int nextDay = day;
        nextDay++;
        // The counter cycles 1 to 5: day 2 stores 3, and day 5 stores 6, which wraps back to 1.
        if (nextDay >= 6)
        {
            nextDay = 1;
        }
        PlayerPrefs.SetInt("ConsecutiveDays", nextDay);

        //Analytics
        AnalyticsController.instance.SendScreen("DailyGift");
        AnalyticsController.instance.SaveEvent("Daily Gift", "Retrieved", day.ToString(), 1);

        //local notification
        NotificationSchedduler.instance.SetDailyGiftNotification(day + 1);
    }

	/// <summary>
	/// Shows the popup message
	/// </summary>
	/// <param name='messageID'>
	/// The Message saved in the NativeLanguage
	/// </param>
	/// <param name='showCancel'>
	/// true to show the popup with the cancel button, false to show without it
	/// </param>
	/// <param name='acceptCallback'>
	/// Action to be performed when OK is pressed
	/// </param>
	/// <param name='cancelCallback'>
	/// Action to be performed when Cancel is pressed
	/// </param>
	/// <param name='scale'>
	/// Time Scale value for the Popup, default is 2
	/// </param>
	public void ShowPopup(string messageID, bool showCancel = true, System.Action acceptCallback = null, System.Action cancelCallback = null, float scale = 2f)
	{
		// The popup opens first, then the current screen's input is turned off. With no current
		// screen, only the popup is shown.
		GUIPopup.ShowPopup(messageID, showCancel, acceptCallback, cancelCallback, scale);
        if (_currentGUI != GUIType.None)
        {
            GUIs[(int)_currentGUI].inputActive = false;
        }
	}


    /// <summary>
    /// Starter pack types 1 and 2 come from CheckForPush. Like every panel here, the current
    /// screen's input stays off until OnPopupClosed.
    /// </summary>
    private void ShowStarterPack(int starterPackType)
    {
        
        
        if (_currentGUI != GUIType.None)
        {
            GUIs[(int)_currentGUI].inputActive = false;
        }
        GUIStarterPack.ShowPopup(starterPackType);

        
    }

    /// <summary>
    /// Bundles are shown in the starter pack panel as type 3.
    /// </summary>
    private void ShowBundle(int bundle)
    {

        if (_currentGUI != GUIType.None)
        {
            GUIs[(int)_currentGUI].inputActive = false;
        }
        GUIStarterPack.ShowPopup(3);
    }

    /// <summary>
    /// IAP offers are shown in the starter pack panel as type 4.
    /// </summary>
    private void ShowIAPOffer(string IAPOfferId)
    {

        if (_currentGUI != GUIType.None)
        {
            GUIs[(int)_currentGUI].inputActive = false;
        }
        GUIStarterPack.ShowPopup(4);
    }

    /// <summary>
    /// Normal IAP pushes use the separate offer panel, keyed by the id from PushesManager.
    /// </summary>
    private void ShowOffer(string iapId) {
       
       
        if (_currentGUI != GUIType.None)
        {
            GUIs[(int)_currentGUI].inputActive = false;
        }
        GUIOffer.ShowPopup(iapId);
    }

        

    public void OnPopupClosed()
    {
        // CanShowDailyGift is set to 1 by GuiMissionBriefController.PlayOnClick, so this check
        // never runs before a mission has been started. The result of CheckForDailyGift is not
        // used here.
        if (PlayerPrefs.GetInt("CanShowDailyGift",0) == 1 && Game.instance)
        {
            Game.instance.CheckForDailyGift();
        }

        // Restores input on the current screen, ending the lock set by ShowPopup and the other
        // panel methods.
        if (_currentGUI != GUIType.None)
		{
			GUIs[(int)_currentGUI].inputActive = true;
		}
        
    }
	
	/// <summary>
	/// Runs as a coroutine: each fade lasts 0.5 seconds, and the callback runs only after the new
	/// screen has faded in.
	/// </summary>
	public IEnumerator ChangeGUIRoutine(GUIType type, System.Action callback)
	{
        if (type == GUIType.HUD)
        {
            IxviRo.GetInstance().EnterGame();
            IxviRo.GetInstance().SetBannerPosition(0);
        }

        // Input is turned off before the fade-out, so taps during the fade are ignored. The break
        // stops after the first active screen in array order, so any further active screen stays
        // as it is.
        foreach (GuiBehaviour gui in GUIs) {
			if(gui.activeSelf)
			{
                GUIAnimationController guiAnim = gui.GetComponent<GUIAnimationController>();
                gui.inputActive = false;
                if (guiAnim)
				{
					yield return StartCoroutine(guiAnim.FadeOutCoroutine(0.5f));
				}
                
				gui.SetGuiActive(false);
		
				break;
			}
		}

		// With None, the old screen is only hidden and nothing new is shown.
		if(type != GUIType.None)
		{
			// The HUD path matches the general one except that it sends no analytics screen.
			if(type == GUIType.HUD)
			{
				GUIs[(int)GUIType.HUD].SetGuiActive(true);
                GUIAnimationController guiAnim = GUIs[(int)GUIType.HUD].GetComponent<GUIAnimationController>();
				if (guiAnim)
				{
					yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
				}
				GUIs[(int)GUIType.HUD].inputActive = true;
			}
			else
			{
	
				GuiBehaviour gui = GUIs[(int)type];
				gui.SetGuiActive(true);
				
				GUIAnimationController guiAnim = gui.GetComponent<GUIAnimationController>();
				
				if (guiAnim)
				{
					yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
				}
								
				gui.inputActive = true;
                AnalyticsController.instance.SendScreen(type.ToString());
				
				
			}
		}

        if (callback != null)
			callback.Invoke();
	
	}

	public void ChangeGUI(GUIType type, System.Action callback = null)
	{
		// Asking for the screen already current returns at once, and the callback is not run.
		if(_currentGUI == type)
			return;

        _backGUI = _currentGUI;
		_currentGUI = type;
		
		StartCoroutine(ChangeGUIRoutine(type, callback));
	}
    /// <summary>
    /// Unlike ChangeGUI, there is no same-type guard. If _backGUI is None, the current screen is
    /// only hidden.
    /// </summary>
    public void ChangeGUIBack(System.Action callback)
    {
        _currentGUI = _backGUI;

        StartCoroutine(ChangeGUIRoutine(_backGUI, callback));
    }
    public void ChangeGUIBack()
    {
        _currentGUI = _backGUI;

        StartCoroutine(ChangeGUIRoutine(_backGUI, null));
    }

	/// <summary>
	/// Holds the running scene load, so a new ChangeScene stops the previous coroutine before
	/// starting its own.
	/// </summary>
	Coroutine changeSceneCoroutine = null;

	public void ChangeScene(string sceneName)
	{
		if(changeSceneCoroutine != null)
		{
			StopCoroutine(changeSceneCoroutine);
		}
		
		changeSceneCoroutine = StartCoroutine(ChangeSceneCoroutine(sceneName));
        AnalyticsController.instance.SendScreen(sceneName);
	}

    public void CallIxviRoDie(bool win, float time)
	{
        StartCoroutine(CallIxviRoDieRoutine(win, time));
	}

    IEnumerator CallIxviRoDieRoutine(bool win, float time)
	{
		// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the OnWin or OnLose call
		// is held back.
		yield return new WaitForSeconds(time);	
		if(win)
		{
            IxviRo.GetInstance().OnWin ();
		}
		else
		{
            IxviRo.GetInstance ().OnLose ();
		}
        
       
	}

	/// <summary>
	/// The curtain fades in over 0.3 seconds, the scene loads behind it, and then the curtain fades
	/// out over 0.3 seconds before it is deactivated.
	/// </summary>
	private IEnumerator ChangeSceneCoroutine(string sceneName)
	{
		sceneCurtain.gameObject.SetActive(true);

		yield return StartCoroutine(sceneCurtain.FadeInCoroutine(0.3f));

		
        AsyncOperation async = Application.LoadLevelAsync(sceneName);
        yield return async;
        yield return StartCoroutine(sceneCurtain.FadeOutCoroutine(0.3f));

        sceneCurtain.gameObject.SetActive(false);
	}
    #region App Lifecycle

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            // Assigning the property to itself matters only through its setter, which this runs
            // each time the app resumes (pauseStatus false).
            Configuration.Instance.currentLanguage = Configuration.Instance.currentLanguage;
        }
    }
    #endregion

    public int GetGameMode()
    {
        // Stays -1 until SetGameMode is first called. Other values are eGameMode members cast to
        // int.
        return _gameMode;
    }
    public void SetGameMode(int mode)
    {
        _gameMode = mode;
    }
}
