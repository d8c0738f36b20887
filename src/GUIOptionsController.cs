/*
 * Runs the options and pause screen. It fills its widgets from Configuration, the game state and
 * the Google Play login flag, and turns button clicks into setting changes, game-state changes and
 * cloud save or load requests. SetGuiActive(true) builds the panel each time it opens. Cloud work
 * uses a confirm popup driven by the saving, loading and _waitingForCloud flags: a click sets a
 * flag, a Cloud callback reports back, and Update counts _ActualTimer down so that a silent
 * request ends in cloudFailed after TimeOut seconds. Start registers the instance as an IxviRo
 * listener so that consent results reach onConsentResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Acts as an IBXListener: the ad-closed callbacks are empty, and onConsentResult restarts the app.
/// </summary>
public class GUIOptionsController : GuiBehaviour, IBXListener
{
	[SerializeField] GameObject _input1;
	[SerializeField] GameObject _input2;
	[SerializeField] GameObject _inputRoot;
	[SerializeField] GameObject _aiming1;
	[SerializeField] GameObject _aiming2;
	[SerializeField] GameObject _aimRoot;
	[SerializeField] GameObject _PlayButton;
	[SerializeField] Sprite accelerometerSprite;
	[SerializeField] Sprite buttonSprite;
	[SerializeField] Sprite autoAimOnSprite;
	[SerializeField] Sprite autoAimOffSprite;
	[SerializeField] SpriteRenderer _languageFlag;
	[SerializeField] Sprite[] languageSprites;
	/// <summary>
	/// Seconds a cloud request may stay pending before Update calls cloudFailed. _ActualTimer is
	/// reset to this value whenever a wait starts or ends.
	/// </summary>
	[SerializeField] float TimeOut = 30f;

	[SerializeField] MultilanguageTextMesh autoAimString;
	[SerializeField] MultilanguageTextMesh ControlsString;

	[SerializeField] GameObject _soundOn;
	[SerializeField] GameObject _soundOff;

	[SerializeField] GameObject _musicOn;
	[SerializeField] GameObject _musicOff;

	[SerializeField] GameObject _menuButton;
	[SerializeField] GameObject _restartButton;

	[SerializeField] GameObject _SaveOnCloud;
	[SerializeField] GameObject _LoadFromCloud;
	[SerializeField] GameObject _EditCloud;
	[SerializeField] GameObject _ConnectToCloud;

	[SerializeField] GameObject _PrivacyPolicies;
	[SerializeField] GameObject _ConsentButton;
	[SerializeField] GameObject _RevokeConsentPopup;

	[SerializeField] GameObject _MainPanel;
	[SerializeField] GameObject _ConfirmPopUp;
	[SerializeField] GameObject _btnYes;
	[SerializeField] GameObject _btnNo;
	[SerializeField] GameObject _overwriteSaveString;
	[SerializeField] GameObject _savingString;
	[SerializeField] GameObject _savedString;
	[SerializeField] GameObject _saveFailedString;
	[SerializeField] GameObject _overwriteLoadString;
	[SerializeField] GameObject _savedDateTime;
	[SerializeField] GameObject _loadingString;
	[SerializeField] GameObject _loadedString;
	[SerializeField] GameObject _waitString;
	[SerializeField] GameObject _LoadfailedString;
	/// <summary>
	/// Yes sits at _acceptOnlyPosition when it is the only button on a result screen, and at
	/// _acceptPosition when it is shown beside No.
	/// </summary>
	[SerializeField] Transform _acceptOnlyPosition;
	[SerializeField] Transform _acceptPosition;

	/// <summary>
	/// saving is set by SaveOnCloudOnClick and cleared by the save callback, the timeout or Cancel.
	/// loading is set only in cloudReceived and cleared on Accept or Cancel.
	/// AcceptCloudTransactionOnClick checks saving first.
	/// </summary>
	bool saving;	
	bool loading;

	[SerializeField] GameObject optionsGUI;
	[SerializeField] GameObject missionsGUI;

	[SerializeField] GameObject _tutorialHUD;

	[SerializeField] GameObject ShowMissions;
	[SerializeField] GameObject TabObjectivesInactive;
	[SerializeField] GameObject Tutorial;

	[SerializeField] GuiObjectiveDisplay objectiveDisplay;

	[SerializeField] Transform ButtonsPosition;
	[SerializeField] Transform ButtonsPositionPause;
	[SerializeField] Transform AimPosition;
	[SerializeField] Transform AimPositionPause;

	/// <summary>
	/// Seconds left for the pending cloud request. Update decrements it only while _waitingForCloud
	/// is true.
	/// </summary>
	float _ActualTimer;


	bool _waitingForCloud;

	/// <summary>
	/// Cached in SetGuiActive, and ConnectOnClick uses it, so the panel must have been set active
	/// before Connect is clicked.
	/// </summary>
	ZombieGooglePlayGames _googlePlayGames;

	/// <summary>
	/// Refreshes only the four cloud buttons from the login flag, making the same choice
	/// SetGuiActive makes outside Pause.
	/// </summary>
	public void OnBecameVisible()
    {
		if (ZombieGooglePlayGames.Instance.isLogedIn)
		{
			_SaveOnCloud.SetActive(true);
			_LoadFromCloud.SetActive(true);
			_EditCloud.SetActive(true);
			_ConnectToCloud.SetActive(false);
		}
		else
		{
			_SaveOnCloud.SetActive(false);
			_LoadFromCloud.SetActive(false);
			_EditCloud.SetActive(false);
			_ConnectToCloud.SetActive(true);
		}
	}
	/// <summary>
	/// Registration is needed for IxviRo to deliver onConsentResult to this panel.
	/// </summary>
	void Start () {
		// Añadimos esta instancia como listener de los anuncios
		IxviRo.GetInstance().AddListener(this);
	}
    /// <summary>
    /// Runs on both show and hide. Resetting the timer and the wait flag first stops a request left
    /// pending from a previous opening from timing out later.
    /// </summary>
    public override void SetGuiActive(bool value)
    {
		_ActualTimer = TimeOut;
		_waitingForCloud = false;
		_googlePlayGames = ZombieGooglePlayGames.Instance;
		if (_googlePlayGames == null)
		{
			Debug.Log("GPG not found");
		}

		// With value false, only the timer reset above and the base call run.
		if (value)
        {
			_MainPanel.SetActive(true);
			Tutorial.SetActive(true);
			_ConfirmPopUp.SetActive(false);
			_RevokeConsentPopup.SetActive(false);

			// Any turn mode other than accelerometer is shown with the touch-button sprite and
			// label.
			if (Configuration.Instance.GetTurnMode() == eInputMode.turnAccelerometer)
			{
				ToggleButtonSprite(_input2, accelerometerSprite);
				ControlsString.stringID = "lblAccelerometer";
				ControlsString.UpdateText();
			}

			else
			{
				ToggleButtonSprite(_input2, buttonSprite);
				ControlsString.stringID = "lblButton";
				ControlsString.UpdateText();
			}

			// When paused, the cloud, privacy and consent buttons are hidden, and the input and
			// aim rows move to their pause anchors and scale to 1.35.
			if (Game.instance.gameState == eGameState.Pause)
			{
				_SaveOnCloud.SetActive(false);
				_LoadFromCloud.SetActive(false);
				_EditCloud.SetActive(false);
				_ConnectToCloud.SetActive(false);
				_PrivacyPolicies.SetActive(false);
				_ConsentButton.SetActive(false);

				_inputRoot.transform.position = ButtonsPositionPause.position;
				_inputRoot.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);

				_aimRoot.transform.position = AimPositionPause.position;
				_aimRoot.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
			}
			else
			{
				_PrivacyPolicies.SetActive(true);
				// Without accepted consent there is no consent button, so the privacy button's
				// local x is set to 0, leaving y and z as they are.
				if (IxviRo.GetInstance().isConsentAccepted())
				{
					_ConsentButton.SetActive(true);
				}
				else{
					_ConsentButton.SetActive(false);
					_PrivacyPolicies.transform.localPosition = new Vector3(0f, _PrivacyPolicies.transform.localPosition.y, _PrivacyPolicies.transform.localPosition.z);
				}

				if (_googlePlayGames.isLogedIn)
				{
					_SaveOnCloud.SetActive(true);
					_LoadFromCloud.SetActive(true);
					_EditCloud.SetActive(true);
					_ConnectToCloud.SetActive(false);
				}
				else
				{
					_SaveOnCloud.SetActive(false);
					_LoadFromCloud.SetActive(false);
					_EditCloud.SetActive(false);
					_ConnectToCloud.SetActive(true);
				}

				_inputRoot.transform.position = ButtonsPosition.position;
				_inputRoot.transform.localScale = new Vector3(1, 1, 1);


				_aimRoot.transform.position = AimPosition.position;
				_aimRoot.transform.localScale = new Vector3(1, 1, 1);
			}

            // languageSprites is indexed by currentLanguage, so it needs an entry for every index
            // btIdiomasOnClick can produce (0 to 3).
            _languageFlag.sprite = languageSprites[Configuration.Instance.currentLanguage];

			// Auto-aim value 1 means on. Any other value, including the 2 that setAutoAim stores
			// for off, shows the off state.
			if (Configuration.Instance.GetAutoAim() == 1)
            {
				ToggleButtonsColor(_aiming1, true);
				ToggleButtonSprite(_aiming2, autoAimOnSprite);
				autoAimString.stringID = "lblAutoAimOn";
				autoAimString.UpdateText();
			}
            else
            {
				ToggleButtonsColor(_aiming1, false);
				ToggleButtonSprite(_aiming2, autoAimOffSprite);
				autoAimString.stringID = "lblAutoAimOff";
				autoAimString.UpdateText();
			}


			// _soundOn is the button that turns sound on, so it is shown while sound is off.
			// Exactly one of each pair is visible.
			_soundOn.SetActive(!Configuration.Instance.getSound());
			_soundOff.SetActive(Configuration.Instance.getSound());

			_musicOn.SetActive(!Configuration.Instance.getMusic());
			_musicOff.SetActive(Configuration.Instance.getMusic());

			// The Options state means the panel was opened outside play, so the menu, restart,
			// play and mission-tab buttons are hidden and only the settings page shows.
			if (Game.instance.gameState == eGameState.Options)
			{
				_menuButton.SetActive(false);
				_restartButton.SetActive(false);
				ShowMissions.SetActive(false);
				TabObjectivesInactive.SetActive(false);
				Tutorial.SetActive(true);
				_PlayButton.SetActive(false);
				optionsGUI.SetActive(true);
				missionsGUI.SetActive(false);
			}
			else
			{
				_PlayButton.SetActive(true);
				_restartButton.SetActive(true);
				_menuButton.SetActive(true);
				Tutorial.SetActive(true);

				// Only mission levels from 1 to spawnerCount-3 open on the mission brief. With 10
				// spawners, levels 1 to 7 show missions, while level 0 or 8 shows settings.
				if (Game.instance.currentLevel < 1 || Game.instance.currentLevel > PrefabsList.instance.GetSpawnerCount() - 3)
				{
					ShowMissions.SetActive(false);
					TabObjectivesInactive.SetActive(false);
					optionsGUI.SetActive(true);					
					missionsGUI.SetActive(false);
					AnalyticsController.instance.SendScreen("Settings");
				}
                else
                {
					ShowMissions.SetActive(true);
					TabObjectivesInactive.SetActive(true);
					optionsGUI.SetActive(false);
					objectiveDisplay.Initialize();
					missionsGUI.SetActive(true);
					AnalyticsController.instance.SendScreen("MissionBrief");
				}			
			}
		}		
		// The base class switch runs after the widgets are filled.
		base.SetGuiActive(value);
    }

	void TutorialOnClick()
    {
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.Tutorial, null);
	}

	/// <summary>
	/// The countdown runs only while a request is pending. When it reaches zero, cloudFailed shows
	/// the failure text for the current operation.
	/// </summary>
	void Update()
    {
		if (_waitingForCloud)
		{
			if (_ActualTimer > 0)
			{
				_ActualTimer -= Time.deltaTime;
			}
            else
            {
				Debug.Log("time out");
				cloudFailed();
			}
		}

		// Escape does nothing while the saving or loading text is shown. Otherwise it cancels the
		// confirm popup first, then closes the revoke popup, and only then resumes.
		if (inputActive && Input.GetKeyDown (KeyCode.Escape) && !_savingString.activeInHierarchy && !_loadingString.activeInHierarchy) {
			AudioController.instance.PlayButtonSound();
			if(_ConfirmPopUp.activeInHierarchy)
            {
				CancelCloudTransactionOnClick();
			}
            else if (_RevokeConsentPopup.activeInHierarchy)
			{
				_RevokeConsentPopup.SetActive(false);
			}
            else
            {
				ResumeOnClick();
			}

		}
	}

	/// <summary>
	/// Success path of CheckSavedData. It stops the wait and sets loading so that the next Accept
	/// applies the data, then shows the last save string with Yes and No.
	/// </summary>
	private void cloudReceived(string lastSave)
	{
		_waitingForCloud = false;
		_ActualTimer = TimeOut;

		loading = true;
		
		_loadingString.SetActive(false);
		_overwriteLoadString.SetActive(true);
		_savedDateTime.GetComponent<TextMesh>().text = lastSave;
		_savedDateTime.SetActive(true);
		_btnYes.transform.position = _acceptPosition.position;
		_btnYes.SetActive(true);
		_btnNo.SetActive(true);
	}

	/// <summary>
	/// Reached from an Update timeout or from a failed Cloud callback. saving picks the save or
	/// load failure text, and Yes is left alone so that pressing it closes the popup.
	/// </summary>
	private void cloudFailed()
    {
		if (saving)
		{
			Debug.Log("save failed");
			_ActualTimer = TimeOut;

			_waitingForCloud = false;

			_savingString.SetActive(false);
			_saveFailedString.SetActive(true);

			_btnYes.transform.position = _acceptOnlyPosition.position;
			_btnYes.SetActive(true);
			saving = false;
		}
        else
        {
			_waitingForCloud = false;
			_ActualTimer = TimeOut;

			_loadingString.SetActive(false);
			_LoadfailedString.SetActive(true);

			_btnYes.transform.position = _acceptOnlyPosition.position;
			_btnYes.SetActive(true);
		}
	}

    /// <summary>
    /// The time scale is updated before the state change. In the Options state this returns to the
    /// main menu with camera 0; otherwise play resumes and analytics timing restarts for the
    /// current mode.
    /// </summary>
    void ResumeOnClick()
    {
		AudioController.instance.PlayButtonSound();

		Game._instance.UpdateTimeScale(eGameState.Resume);
		if (Game.instance.gameState == eGameState.Options)
        {
			CameraController cc = FindObjectOfType<CameraController>();
			if (cc)
			{				
					cc.ChangeCamera(0);
			}
			Game.instance.SetGameState(eGameState.MainMenu);
		}
		else
		{
			Game.instance.SetGameState(eGameState.Resume);
			AnalyticsController.instance.ResumeFPSMeter();
			if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
				AnalyticsController.instance.StartMissionPlay();
			else
				AnalyticsController.instance.StartEndlessPlay();
		}
    }

    /// <summary>
    /// Ignored while a save or load is in progress. An open confirm popup is cancelled instead of
    /// leaving the screen.
    /// </summary>
    void BackOnOnClick()
    {
		if (!_savingString.activeInHierarchy && !_loadingString.activeInHierarchy)
		{
			AudioController.instance.PlayButtonSound();
			if (_ConfirmPopUp.activeInHierarchy)
			{
				CancelCloudTransactionOnClick();
			}
			else
			{
				Game.instance.SetGameState(eGameState.MainMenu);
			}
		}
	}

    /// <summary>
    /// Saves the player's progress and ends the run, then picks the next screen by game mode.
    /// Mission goes to the brief and Endless goes to power-up selection, and both add one to the
    /// SPGameOverCount pref.
    /// </summary>
    void RestartOnClick()
    {
		AnalyticsController.instance.StopFPSMeter();
		AudioController.instance.PlayButtonSound();
		Game.instance.SavePlayerGameInfo();
		Game.instance.SetGameState(eGameState.End, false);

		if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
		{
			Game.instance.SetGameState(eGameState.MainMenu, false);
			Debug.Log("Current Level" + Game.instance.currentLevel);
			GuiManager.instance.ChangeGUI(GUIType.MissionBrief, null);
			Game.instance.SetGameState(eGameState.Begin, false);
			int GameOverPlayCount = PlayerPrefs.GetInt("SPGameOverCount", 0);
			GameOverPlayCount++;
			PlayerPrefs.SetInt("SPGameOverCount", GameOverPlayCount);
		}
		else if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
		{
			GuiManager.instance.ChangeGUI(GUIType.PowerUpSelection, null);
			Game.instance.SetGameState(eGameState.MainMenu, false);
			int GameOverPlayCount = PlayerPrefs.GetInt("SPGameOverCount", 0);
			GameOverPlayCount++;
			PlayerPrefs.SetInt("SPGameOverCount", GameOverPlayCount);
		}
		else
		{
			Game.instance.currentLevel = PrefabsList.instance.GetSpawnerCount() - 2;
			Game.instance.SetGameState(eGameState.Begin);
		}
	}

	/// <summary>
	/// In a mission, a Levels/Left event is logged with the level number before FPS tracking stops.
	/// </summary>
	void MenuOnClick()
	{
		//analytics
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
			AnalyticsController.instance.SaveEvent("Levels", "Left", "W1 - L" + Game.instance.currentLevel, 1L);
		AnalyticsController.instance.StopFPSMeter();
		//analytics
		AudioController.instance.PlayButtonSound();
		// From the Options state, music is turned off and the main menu scene is loaded. During
		// play, the time scale is reset to 1 before saving and switching to MainMenu.
		if (Game.instance.gameState == eGameState.Options)
		{
			Game.instance.SetMusic(false);
			GuiManager.instance.ChangeScene("SceneMainMenu");
			int GameOverPlayCount = PlayerPrefs.GetInt("SPGameOverCount", 0);
			GameOverPlayCount++;
			PlayerPrefs.SetInt("SPGameOverCount", GameOverPlayCount);
		}
		else
		{			
			Time.timeScale = 1;
			Game.instance.SavePlayerGameInfo();
			Game.instance.SetGameState(eGameState.MainMenu);
		}
	}

	/// <summary>
	/// Cycles the language index 0, 1, 2, 3, then back to 0, and shows the matching flag.
	/// </summary>
	void	btIdiomasOnClick(){
		
		if(Configuration.Instance.currentLanguage == 3)
			Configuration.Instance.currentLanguage = 0;
		else
			Configuration.Instance.currentLanguage++;
		_languageFlag.sprite = languageSprites[Configuration.Instance.currentLanguage];
	}

	/// <summary>
	/// Does nothing when the scene has no CameraController.
	/// </summary>
	void btCameraOnClick()
    {
		CameraController cc = FindObjectOfType<CameraController>();
		if (cc)
        {
			cc.ChangeIngameCamera();
        }
    }

	/// <summary>
	/// Opens the privacy URL from an IxviRo string property, or the built-in default when the
	/// property is absent.
	/// </summary>
	void btnPrivacyOnClick()
    {
		Application.OpenURL(IxviRo.GetInstance().GetStringProperty("url_privacy_policy", "http://studio.example/game/privacy-policy/"));
	}

	/// <summary>
	/// Only opens the popup. Revoking happens in btnRevokeOnClick, and the app restart follows in
	/// onConsentResult.
	/// </summary>
	void btnConsentOnClick()
    {
		_RevokeConsentPopup.SetActive(true);
	}

	void btnRevokeOnClick()
    {
		IxviRo.GetInstance().RevokeConsent();
	}

	void btnDontRevokeOnClick()
    {
		_RevokeConsentPopup.SetActive(false);
	}

	/// <summary>
	/// Flips between touch button and accelerometer, saving the choice in Configuration and
	/// updating the sprite and label together.
	/// </summary>
	void Movement1_OnOnClick ()
	{
		AudioController.instance.PlayButtonSound();
		if(Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton)
        {
			Configuration.Instance.setTurnMode(eInputMode.turnAccelerometer);
			ToggleButtonSprite(_input2, accelerometerSprite);
			ControlsString.stringID = "lblAccelerometer";
			ControlsString.UpdateText();
		}	
		else 
		{
			Configuration.Instance.setTurnMode(eInputMode.turnTouchButton);
			ToggleButtonSprite(_input2, buttonSprite);
			ControlsString.stringID = "lblButton";
			ControlsString.UpdateText();
		}
	}

	/// <summary>
	/// Toggles auto-aim between 1 (on) and 2 (off). setAutoAim also updates the player car if one
	/// exists.
	/// </summary>
	void Aiming1_OnOnClick ()
	{
		AudioController.instance.PlayButtonSound();

		if (Configuration.Instance.GetAutoAim() == 1)
        {
			setAutoAim(2);
			ToggleButtonsColor(_aiming1, false);
			ToggleButtonSprite(_aiming2, autoAimOffSprite);
			autoAimString.stringID = "lblAutoAimOff";
			autoAimString.UpdateText();
		}
        else
        {
			setAutoAim(1);
			ToggleButtonsColor(_aiming1, true);
			ToggleButtonSprite(_aiming2, autoAimOnSprite);
			autoAimString.stringID = "lblAutoAimOn";
			autoAimString.UpdateText();
		}
	}

	/// <summary>
	/// Always sets auto-aim to 2 (off) instead of toggling.
	/// </summary>
	void Aiming2_OnOnClick()
	{
		AudioController.instance.PlayButtonSound();
		setAutoAim(2);
		ToggleButtonsColor(_aiming2, _aiming1);
	}


	/// <summary>
	/// Only opens the confirmation prompt; nothing is sent to Cloud until Accept. All other status
	/// strings are hidden so that only the overwrite prompt shows.
	/// </summary>
	void SaveOnCloudOnClick()
    {
		AudioController.instance.PlayButtonSound();

		saving = true;

		_MainPanel.SetActive(false);
		Tutorial.SetActive(false);

		_btnYes.transform.position = _acceptPosition.position;
		_btnYes.SetActive(true);
		_btnNo.SetActive(true);
		_ConfirmPopUp.SetActive(true);

		_overwriteSaveString.SetActive(true);

		_savingString.SetActive(false);
		_savedString.SetActive(false);
		_saveFailedString.SetActive(false);

		_overwriteLoadString.SetActive(false);
		_loadingString.SetActive(false);
		_loadedString.SetActive(false);
		_waitString.SetActive(false);
		_LoadfailedString.SetActive(false);
	}

	/// <summary>
	/// Starts the timeout before calling CheckSavedData and hides Yes and No, so the user cannot
	/// act until data arrives or the request fails.
	/// </summary>
	void LoadFromCloudOnClick()
	{
		_ActualTimer = TimeOut;
		_waitingForCloud = true;

		AudioController.instance.PlayButtonSound();

		_MainPanel.SetActive(false);
		Tutorial.SetActive(false);

		_btnYes.SetActive(false);
		_btnNo.SetActive(false);
		_ConfirmPopUp.SetActive(true);

		
		_overwriteSaveString.SetActive(false);
		_savingString.SetActive(false);
		_savedString.SetActive(false);
		_saveFailedString.SetActive(false);

		_overwriteLoadString.SetActive(false);
		_savedDateTime.SetActive(false);
		_loadingString.SetActive(true);
		_loadedString.SetActive(false);
		_waitString.SetActive(false);
		_LoadfailedString.SetActive(false);

		Cloud.Instance.CheckSavedData(delegate (bool success, string lastSave)
		{
			if (success)
			{
				cloudReceived(lastSave);
			}
			else
			{
				cloudFailed();
			}
		});
	}

	/// <summary>
	/// Handles three cases. A pending save is sent to Cloud, a received load is applied, and
	/// anything else, such as a result screen, closes the popup.
	/// </summary>
	void AcceptCloudTransactionOnClick()
	{
		AudioController.instance.PlayButtonSound();

		if (saving)
		{
			_ActualTimer = TimeOut;
			_waitingForCloud = true;

			_overwriteSaveString.SetActive(false);
			_savingString.SetActive(true);
			_btnYes.SetActive(false);
			_btnNo.SetActive(false);

			// Each branch checks _waitingForCloud, so a callback that arrives after Update has
			// already timed out is ignored.
			Cloud.Instance.SaveGame(delegate (bool success)
			{
				if (success)
				{					
					if (_waitingForCloud)
					{
						Debug.Log("success");
						_ActualTimer = TimeOut;
						_waitingForCloud = false;

						_savingString.SetActive(false);
						_savedString.SetActive(true);

						_btnYes.transform.position = _acceptOnlyPosition.position;
						_btnYes.SetActive(true);
						saving = false;
					}					
				}
				else
				{
					if (_waitingForCloud)
					{
						Debug.Log("failed");
						_ActualTimer = TimeOut;
						_waitingForCloud = false;

						_savingString.SetActive(false);
						_saveFailedString.SetActive(true);

						_btnYes.transform.position = _acceptOnlyPosition.position;
						_btnYes.SetActive(true);
						saving = false;
					}
				}
			});
		}
		else if (loading)
		{		
			_savedDateTime.SetActive(false);
			_overwriteLoadString.SetActive(false);
			_loadingString.SetActive(false);
			_loadedString.SetActive(true);
			_waitString.SetActive(false);
			_LoadfailedString.SetActive(false);

			loading = false;

			_btnYes.transform.position = _acceptOnlyPosition.position;
			_btnNo.SetActive(false);

			// The cloud data is deserialized before ZombieStore saves.
			Cloud.Instance.DeserializeData();
			ZombieStore.instance.Save();
		}
        else
        {
			_MainPanel.SetActive(true);
			Tutorial.SetActive(true);
			_ConfirmPopUp.SetActive(false);

		}
	}

	/// <summary>
	/// Clears both flags, so a later Accept closes the popup instead of repeating a save or load.
	/// </summary>
	void CancelCloudTransactionOnClick()
	{
		AudioController.instance.PlayButtonSound();
		_MainPanel.SetActive(true);
		Tutorial.SetActive(true);
		_ConfirmPopUp.SetActive(false);
		saving = false;
		loading = false;
	}

	/// <summary>
	/// Hands the saved-games view to Cloud; the panel's state is not changed.
	/// </summary>
	void EditCloudOnClick()
	{
		AudioController.instance.PlayButtonSound();

		Cloud.Instance.ShowSavedGames();
	}

	/// <summary>
	/// Shows the wait text and hides Connect until the login callback returns. Success shows the
	/// cloud buttons and stores showlogin = 1, while failure brings Connect back.
	/// </summary>
	void ConnectOnClick()
	{
		AudioController.instance.PlayButtonSound();

		_MainPanel.SetActive(false);
		Tutorial.SetActive(false);

		_btnYes.SetActive(false);
		_btnNo.SetActive(false);
		Tutorial.SetActive(false);
		_ConfirmPopUp.SetActive(true);


		_overwriteSaveString.SetActive(false);
		_savingString.SetActive(false);
		_savedString.SetActive(false);
		_saveFailedString.SetActive(false);

		_overwriteLoadString.SetActive(false);
		_savedDateTime.SetActive(false);
		_loadingString.SetActive(false);
		_loadedString.SetActive(false);
		_waitString.SetActive(true);
		_LoadfailedString.SetActive(false);

		_ConnectToCloud.SetActive(false);

		_googlePlayGames.Login(delegate (bool success)
		{
			if (success)
			{
				
				Debug.Log("Connected to Google Play");
				_MainPanel.SetActive(true);
				Tutorial.SetActive(true);
				_ConfirmPopUp.SetActive(false);

				_SaveOnCloud.SetActive(true);
				_LoadFromCloud.SetActive(true);
				_EditCloud.SetActive(true);
				_ConnectToCloud.SetActive(false);
				PlayerPrefs.SetInt("showlogin", 1);
			}
			else
			{
				Debug.Log("Not Connected to Google Play");
				_MainPanel.SetActive(true);
				Tutorial.SetActive(true);
				_ConfirmPopUp.SetActive(false);

				_SaveOnCloud.SetActive(false);
				_LoadFromCloud.SetActive(false);
				_EditCloud.SetActive(false);
				_ConnectToCloud.SetActive(true);
			}
		});
	}
	/// <summary>
	/// Unmutes through the global AudioListener volume first, so the click sound that follows can
	/// be heard.
	/// </summary>
	void SoundOnOnClick()
	{
		Configuration.Instance.SetSound(true);
		AudioListener.volume = 1.0f;
		AudioController.instance.PlayButtonSound();
		_soundOn.SetActive(false);
		_soundOff.SetActive(true);
	}
	/// <summary>
	/// Mutes globally and plays no click sound.
	/// </summary>
	void SoundOffOnClick()
	{
		Configuration.Instance.SetSound(false);
		AudioListener.volume = 0.0f;
		_soundOff.SetActive(false);
		_soundOn.SetActive(true);
	}

	/// <summary>
	/// The settings and missions tabs are exclusive, and each switch reports its screen name to
	/// analytics.
	/// </summary>
	void ShowOptionsOnClick()
    {
		missionsGUI.SetActive(false);
		optionsGUI.SetActive(true);
		AnalyticsController.instance.SendScreen("Settings");
	}

	/// <summary>
	/// The objective display is initialized before it becomes visible.
	/// </summary>
	void ShowMissionsOnClick()
    {
		objectiveDisplay.Initialize();
		optionsGUI.SetActive(false);
		missionsGUI.SetActive(true);
		AnalyticsController.instance.SendScreen("MissionBrief");
	}

	/// <summary>
	/// Changes only the music source's volume; sound effects keep their own setting.
	/// </summary>
	void MusicOnOnClick()
	{
		Configuration.Instance.SetMusic(true);
		AudioController.instance.music.volume = 1.0f;
		AudioController.instance.PlayButtonSound();
		_musicOn.SetActive(false);
		_musicOff.SetActive(true);
	}
	void MusicOffOnClick()
	{
		Configuration.Instance.SetMusic(false);
		AudioController.instance.music.volume = 0.0f;
		_musicOff.SetActive(false);
		_musicOn.SetActive(true);
	}

	/// <summary>
	/// The shown button has its collider disabled, so only the hidden one can be clicked.
	/// </summary>
	void ToggleButtons(GameObject onButton, GameObject offButton)
	{		
		onButton.GetComponent<Renderer>().enabled = true;
		onButton.GetComponent<Collider>().enabled = false;
		offButton.GetComponent<Renderer>().enabled = false;
		offButton.GetComponent<Collider>().enabled = true;
	}

	void ToggleButtonSprite(GameObject onButton, Sprite s)
	{
		onButton.GetComponent<SpriteRenderer>().sprite = s;
	}

	/// <summary>
	/// White marks on and grey marks off, using the renderer's material color.
	/// </summary>
	void ToggleButtonsColor(GameObject onButton, bool on)
	{
		if (on)
        {
			onButton.GetComponent<Renderer>().material.color = Color.white;
		}
        else
        {
			onButton.GetComponent<Renderer>().material.color = Color.grey;
		}
	}

	/// <summary>
	/// Like ToggleButtons, but both objects stay visible and only color and collider change.
	/// </summary>
	void ToggleButtonsColor(GameObject onButton, GameObject offButton)
	{
		onButton.GetComponent<Renderer>().material.color = Color.white;
		onButton.GetComponent<Collider>().enabled = false;
		offButton.GetComponent<Renderer>().material.color = Color.grey;
		offButton.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Stores the level in Configuration, and if an object tagged PlayerCar with a CarController
	/// exists, applies it to that car immediately. On screens without a car, only the stored
	/// setting changes.
	/// </summary>
	void setAutoAim(int level)
    {
		Configuration.Instance.SetAutoAim(level);	
		CarController playerCar = null;
		GameObject playerCarObject = GameObject.FindWithTag("PlayerCar");
		if (playerCarObject)
		{
			playerCar = playerCarObject.GetComponent<CarController>();
		}
		if (playerCar)
		{
			playerCar.SetAutoAimLevel(level);
		}
	}

	/// <summary>
	/// Ad results need no action on this panel.
	/// </summary>
	public void onAdLoadClosed() { }

	public void onAdWinClosed() { }

	public void onAdLoseClosed() { }

	public void onAdExitClosed() { }

	public void onAdRewardedClosed(bool success) { }

	/// <summary>
	/// Restarts the app on any consent result, without reading the three arguments.
	/// </summary>
	public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
	{
		IxviRo.GetInstance().restartApp();
	}

	/// <summary>
	/// Polls once per frame until the login flag goes false, then restarts the app.
	/// </summary>
	IEnumerator iChekSignOut()
	{
		while (ZombieGooglePlayGames.Instance.isLogedIn)
		{
			yield return null;
		}
		IxviRo.GetInstance().restartApp();
	}
}
