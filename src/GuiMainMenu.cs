/*
 * Runs the main menu screen. When GuiManager activates it, it registers as an IxviRo listener and
 * places a cross-promotion ad in front of the menu. It may also report unused gift boxes, then
 * opens exactly one of three follow-ups: the starter store, the daily gift or a push check. It
 * also sets the player category label and decides whether the offers button shows. Deactivation
 * unregisters the listener and destroys the ad. Escape and the button handlers route to other
 * screens, scenes or services through GuiManager, Game and IxviRo.
 */
using UnityEngine;
using UnityEngine.UI;
using AlbeTix.CrossPromotion;

/// <summary>
/// Main menu screen. It listens to IxviRo only while shown, so onAdExitClosed quits the app only
/// from this screen.
/// </summary>
public class GuiMainMenu : GuiBehaviour, IBXListener {

    /// <summary>
    /// Label for the player's stat category; SetGuiActive fills it from PlayerPrefs and
    /// btn_usrOnClick rewrites it on each cycle step.
    /// </summary>
    [SerializeField]
    private TextMesh UserCategory;
    /// <summary>
    /// Only read and written inside btn_usrOnClick, which reloads it from PlayerPrefs on every
    /// click.
    /// </summary>
    private ePlayerStatType playerCategory;
    /// <summary>
    /// Visible only while the starter pack offers still apply; SetGuiActive and btn_starter1OnClick
    /// apply the same three-part test to it.
    /// </summary>
    [SerializeField]
    private GameObject OffersButton;

    //StarterPack
    [SerializeField]
    private GuiStoreController store;

    #region MonoBehaviour implementation

    /// <summary>
    /// Start runs only once per instance, so later reactivations through SetGuiActive do not repeat
    /// this call. ChangeGUIRoutine sets position 0 when the HUD is entered.
    /// </summary>
    private void Start()
    {
        IxviRo.GetInstance().SetBannerPosition(1);
    }
    void OnDestroy()
	{
		
	}

	/// <summary>
	/// Escape is handled only while inputActive is true. GuiManager clears that flag during screen
	/// transitions and while its popup, starter or offer panels are shown.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && inputActive)
        {
            // A shown cross-promotion ad takes precedence: Escape closes it and does not ask to
            // quit.
            if (CrossPromotionManager.Instance.ExistAdsShown())
            {
                CrossPromotionManager.Instance.CloseAdShown();
            } else if (!GuiManager.instance.isPopupShowing && !GuiManager.instance.isOfferShowing && !GuiManager.instance.isStarterShowing)
            {
                // The quit question is raised only when none of GuiManager's three panels is
                // active, so Escape never stacks a second popup. ShowPopup also turns this
                // screen's input off until OnPopupClosed turns it back on.
                GuiManager.instance.ShowPopup("lblConfirmQuit", true, AcceptQuitOnClick, null, 1.5f);
            }
		}
	}

	#endregion


	#region GuiBehaviour implementation

	/// <summary>
	/// The listener is added before base activation and removed before base deactivation, so
	/// callbacks arrive only while the menu is the active screen.
	/// </summary>
	public override void SetGuiActive(bool active)
	{
		if (active)
		{


            IxviRo.GetInstance ().AddListener (this);

			base.SetGuiActive(active);

            // InstantiateAd can return null, which is checked before the ad is positioned or
            // watched for closing.
            AdType type = CrossPromotionManager.Instance.GetAdTypeToShow();
            ACPView newAd = CrossPromotionManager.Instance.InstantiateAd(type);
            if (newAd != null)
            {
                // The ad keeps the menu's x and y, and its z is 5 less than the menu's. For
                // example, a menu at (0, 0, 10) puts the ad at (0, 0, 5).
                newAd.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 5);
            }

            // While an interstitial is up, the banner is hidden. Its closing restores the banner
            // and places the next ad chosen by CrossPromotionManager.
            if (newAd != null && newAd.adType == AdType.Interstitial) {
                CrossPromotionManager.Instance.proxy.HideBanner();
                // The delegate is declared as null first so that the lambda can refer to itself
                // when it unsubscribes.
                System.Action closeAd = null;
                closeAd = () => {
                    // Unsubscribing first means the handler runs once for this interstitial even
                    // if adClosed is raised again.
                    newAd.adClosed -= closeAd;
                    CrossPromotionManager.Instance.proxy.ShowBanner();
                    // The follow-up ad is placed the same way as the first, but no close handler
                    // is attached to it here.
                    ACPView newAdNext = CrossPromotionManager.Instance.InstantiateAd(CrossPromotionManager.Instance.GetAdTypeToShow());
                    if (newAdNext != null)
                    {
                        newAdNext.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 5);
                    }
                };
                newAd.adClosed += closeAd;
            }

            // Each gift box is valued at 250 cash in the message. With 4 boxes, #g becomes "4" and
            // #c becomes "1,000", since "n0" adds group separators for the current culture.
            if (ZombieStore.instance.FindCurrency("GiftBox").Stock > 0)
            {
                string message = BxNativeLanguage.Instance.GetLanguageValue("lblUnusedGiftBoxes");
                float stock = ZombieStore.instance.FindCurrency("GiftBox").Stock;
                message = message.Replace("#g", stock.ToString("n0"));
                message = message.Replace("#c", (stock * 250).ToString("n0"));
                // The popup has no cancel button, so accepting it is the only way to close it, and
                // accepting runs ZombieStore.ExchangeBoxes.
                GuiManager.instance.ShowPopup(message, false, ZombieStore.instance.ExchangeBoxes, null, 2.0f);
            }

            // Only one of the three branches runs on each activation: the starter store if
            // requested, otherwise the daily gift if due, otherwise a push.
            if (Configuration.Instance.showStarterPackGui == true)
            {
                // The flag is cleared before switching, so the store opens once per request
                // instead of on every return to the menu.
                Configuration.Instance.showStarterPackGui = false;
                GuiManager.instance.ChangeGUI(GUIType.InAppStore, null);
            } else if (Game.instance.CheckForDailyGift())
            {
                // ConsecutiveDays defaults to 1. ShowDailyGift grants that day's rewards and
                // stores the next day, wrapping after 5.
                int day = PlayerPrefs.GetInt("ConsecutiveDays", 1);
                GuiManager.instance.ShowDailyGift("lblDailyGift", day, false, null, null, 1.5f);
            }

            else 
            {
                // Runs only when neither the starter store nor a daily gift was shown, so at most
                // one of these panels opens here.
                GuiManager.instance.CheckForPush();
            }

            // A missing key reads as 0. Values outside the listed cases hit the default branch and
            // leave the label text as it was.
            switch ((ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType", 0))
            {
                case ePlayerStatType.uncategorized:
                    UserCategory.text = "uncategorized";
                    break;
                case ePlayerStatType.noSpender:
                    UserCategory.text = "noSpender";
                    break;
                case ePlayerStatType.lowNPSpenders:
                    UserCategory.text = "lowNPSpenders";
                    break;
                case ePlayerStatType.highNPSpenders:
                    UserCategory.text = "highNPSpenders";
                    break;
                case ePlayerStatType.churner:
                    UserCategory.text = "churner";
                    break;
                default:
                    break;
            }

            //Starter Pack controller
            if (PlayerPrefs.GetInt("SPExpired") == 1 || ((PlayerPrefs.GetInt("starterPack1Bought") == 1 && PlayerPrefs.GetInt("starterPack2Bought") == 1) || PlayerPrefs.GetInt("sessionNumber") > 2)) {
                // The offers button hides when SPExpired is 1, when both starter packs are bought,
                // or when sessionNumber is above 2. Missing keys read as 0, so a fresh install
                // shows it, and sessionNumber 3 hides it even if neither pack was bought.
                OffersButton.SetActive(false);
            } else 
            {
                OffersButton.SetActive(true);
            }
		}
		else
		{

            

            IxviRo.GetInstance ().RemoveListener (this);

			base.SetGuiActive(active);


            //hideCrossPromotionAds
            CrossPromotionManager.Instance.DestroyAd();
		}
	}
    #endregion

    #region CrossPromotions implementation

    /// <summary>
    /// The other listener callbacks do nothing on this screen.
    /// </summary>
    public void onAdLoadClosed() { }
    public void onAdWinClosed() { }
    public void onAdLoseClosed() { }
    /// <summary>
    /// The exit ad closing is what ends the app. AcceptQuitOnClick only calls into IxviRo.
    /// </summary>
    public void onAdExitClosed()
    {
        Application.Quit();
    }
    public void onAdRewardedClosed(bool success) { }
    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp) { }
    #endregion


    #region Callbacks

    /// <summary>
    /// Runs as the accept callback of the quit popup raised in Update.
    /// </summary>
    private void AcceptQuitOnClick()
	{

        IxviRo.GetInstance ().ExitGame ();
		IxviRo.GetInstance().OnApplicationExit();
	}

	private void btn_optionsOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// Which screen appears is left to Game's handling of the Options state.
		Game.instance.SetGameState(eGameState.Options);
	}

	/// <summary>
	/// Logs in to Google Play on demand before showing achievements. If login fails, the failure is
	/// only written to the log and the user sees no message.
	/// </summary>
	private void btn_achievementsOnClick()
	{
		AudioController.instance.PlayButtonSound();
		AnalyticsController.instance.SendScreen(GUIType.Achievements.ToString());

        if (!ZombieGooglePlayGames.Instance.isLogedIn)
        {
            ZombieGooglePlayGames.Instance.Login((success) =>
                {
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

	private void btn_carsOnClick()
	{
		AudioController.instance.PlayButtonSound();
        // Clearing _caseB makes the mode selection menu button return to the main menu instead of
        // reloading car selection.
        GuiManager.instance._caseB = false;
		GuiManager.instance.ChangeScene("SceneCarSelection");
		// ChangeGUI(None) fades out and hides the current screen without showing another while the
		// scene loads behind the curtain.
		GuiManager.instance.ChangeGUI(GUIType.None);
	}
    
	private void btn_tutorial2OnClick()
	{
        GuiManager.instance.SetGameMode((int)eGameMode.Menu);
		AudioController.instance.PlayButtonSound();
		// Starts the second-to-last spawner's level. With 10 spawners, currentLevel becomes 8.
		Game.instance.currentLevel = PrefabsList.instance.GetSpawnerCount() - 2;

		Game.instance.SetGameState(eGameState.Begin);

		GuiManager.instance.ChangeGUI(GUIType.HUD);
	}

	/// <summary>
	/// Follows the cars button route, then records eGameMode.Menu on GuiManager.
	/// </summary>
	private void btn_playOnClick()
	{
		AudioController.instance.PlayButtonSound();
		btn_carsOnClick();
        GuiManager.instance.SetGameMode((int)eGameMode.Menu);
	}
	
	private void btn_rateOnClick()
	{
		AudioController.instance.PlayButtonSound();
        // The store address comes from the market_url property, with the built-in address used
        // when the property is not set.
        IxviRo.GetInstance().Rate(IxviRo.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.example.zombiedrive"));
	}

	/// <summary>
	/// Uses the same on-demand Google Play login as the achievements button, this time before
	/// showing the leaderboard.
	/// </summary>
	private void btn_leaderboardOnClick()
	{
        AudioController.instance.PlayButtonSound();
		AnalyticsController.instance.SendScreen("Leaderboards");

        if (!ZombieGooglePlayGames.Instance.isLogedIn)
        {
            ZombieGooglePlayGames.Instance.Login((success) =>
            {
                if (success)
                {
                    ZombieGooglePlayGames.Instance.ShowLeaderboard();
                }
                else
                {
                    Debug.Log("Not Connected to Google Play");
                }
            });
        }
        else
        {
            ZombieGooglePlayGames.Instance.ShowLeaderboard();
        }

	}


	private void btn_shareOnClick()
	{
		AudioController.instance.PlayButtonSound();
        // The shared text is looked up from the localization table under shareString.
        IxviRo.GetInstance().Share("Zombie Squad", BxNativeLanguage.Instance.GetLanguageValue("shareString"));
	}

	/// <summary>
	/// Each click advances the category one step: uncategorized, noSpender, lowNPSpenders,
	/// highNPSpenders, churner, then back to uncategorized. The current value is read from
	/// PlayerPrefs each time, so the cycle moves on only through what SetPlayerStatType stores
	/// there.
	/// </summary>
	private void btn_usrOnClick()
	{
        playerCategory = (ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType", 0);
        
        switch (playerCategory)
        {
            case ePlayerStatType.uncategorized:
                ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.noSpender);
                UserCategory.text = "noSpender";
                break;
            case ePlayerStatType.noSpender:
                ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.lowNPSpenders);
                UserCategory.text = "lowNPSpenders";
                break;
            case ePlayerStatType.lowNPSpenders:
                ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.highNPSpenders);
                UserCategory.text = "highNPSpenders";
                break;
            case ePlayerStatType.highNPSpenders:
                ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.churner);
                UserCategory.text = "churner";
                break;
            case ePlayerStatType.churner:
                ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.uncategorized);
                UserCategory.text = "uncategorized";
                break;
            default:
                break;
        }
	}

	/// <summary>
	/// Clears the flag that btn_starter1OnClick sets, so a store opened from this button is not
	/// treated as coming from the starter button.
	/// </summary>
	private void btn_storeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.InAppStore);
        store.comesFromStarterButton = false;
	}

    private void btn_starter1OnClick()
    {
        AudioController.instance.PlayButtonSound();
        // Repeats the visibility test from SetGuiActive, because purchases or expiry can change it
        // while the menu stays open. If the offers no longer apply, the click only hides the
        // button.
        if (PlayerPrefs.GetInt("SPExpired") == 1 || ((PlayerPrefs.GetInt("starterPack1Bought") == 1 && PlayerPrefs.GetInt("starterPack2Bought") == 1) || PlayerPrefs.GetInt("sessionNumber") > 2))
        {
            OffersButton.SetActive(false);
        }else
        {
            // The flag is set before ChangeGUI starts the transition that activates the store.
            store.comesFromStarterButton = true;
            GuiManager.instance.ChangeGUI(GUIType.InAppStore);
        }
    }

    /// <summary>
    /// Lets other code hide the offers button, for example after a starter purchase, without
    /// waiting for the next activation.
    /// </summary>
    public void HideStarterButton() {
        OffersButton.SetActive(false);
    }

	#endregion

}
