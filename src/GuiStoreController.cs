/*
 * Runs a three-section in-game shop screen: power-ups bought with virtual currency, cash packs and
 * offers bought with real money through in-app billing. Opening the screen refreshes the counters,
 * checks a seven-day starter-pack window kept in PlayerPrefs, and picks which section to show.
 * Each section handler toggles the section objects, brings its tab button forward in z, and lays
 * out its cards in a row along x. Horizontal scrolling moves one anchor per section, clamped
 * between a negative limit and 0, and snaps to the card spacing on release through one shared move
 * coroutine. A virtual purchase waits in currentTransaction from the confirm popup until it is
 * accepted, and rewarded-ad results come back through the listener registered in Start.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Market;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Implements IBXListener so rewarded-ad results reach onAdRewardedClosed; inputActive and
/// activeSelf are not declared here and come from GuiBehaviour.
/// </summary>
public class GuiStoreController : GuiBehaviour, IBXListener  {

	#region Inspector Var
	/// <summary>
	/// Stays visible until a price query returns at least one product; while it is active, Update
	/// spins loadingWeel.
	/// </summary>
	[SerializeField]
	private GameObject loadingpopup;
	[SerializeField] 
	private GameObject loadingWeel;

	[SerializeField]
	private GameObject removeAdsButton;
	[SerializeField]
	private GameObject removeAdsText;
	[SerializeField]
	private GameObject moneyBar;
	[SerializeField]
	private GameObject confirm;

	[Header("Sections")]
	[SerializeField]
	private GameObject PowerUps;
	[SerializeField]
	private GameObject Store;
	[SerializeField]
	private GameObject Offers;
	
	[Header("Sections Scroll Limits")]
	[SerializeField]
	private float PowerUpsLimit = -6f;
	[SerializeField]
	private float StoreLimitMultiplier = -2f;
	[SerializeField]
	private float OffersLimitMultiplier = -6f;
	/// <summary>
	/// Set in OrderStoreProducts, so it stays 0 until the first layout callback runs.
	/// </summary>
	private float StoreLimit;
	/// <summary>
	/// Recomputed in OrderOfferProducts each time the offers section opens.
	/// </summary>
	private float OffersLimit;

	[Header("Sections Anchor Points")]
	[SerializeField]
	private GameObject PowerUpsAnchor;
	[SerializeField]
	private GameObject StoreAnchor;
	[SerializeField]
	private GameObject OffersAnchor;
	
	[Header("Sections Size")]
	[SerializeField]
	private float productsSeparation = 2f;
	[SerializeField]
	private float offersSeparation = 6f;
	[SerializeField]
	private int	CashRewardRepair = 1;
	[SerializeField]
	private int	CashRewardPulse = 5;

	[Header("Sections Buttons")]
	[SerializeField]
	private GameObject PowerUpButton;
	[SerializeField]
	private GameObject StoreButton;
	[SerializeField]
	private GameObject OffersButton;
	[SerializeField]
	private GameObject RewardedButton;

	[Header("TextMeshes Prices")]
	[SerializeField]
	private TextMesh btn_buy_pack1_text = null;
	[SerializeField]
	private TextMesh btn_buy_pack2_text = null;
	[SerializeField]
	private TextMesh btn_buy_pack3_text = null;
	[SerializeField]
	private TextMesh btn_buy_pack4_text = null;
	[SerializeField]
	private TextMesh btn_buy_pack5_text = null;
    [SerializeField]
	private TextMesh btn_buy_pack6_text = null;
	[SerializeField]
	private TextMesh offerPriceText;
	[SerializeField]	
	private TextMesh offerValueText;
	[SerializeField]
	private TextMesh offerPriceTextBig;
    [SerializeField]	
	private TextMesh offerValueTextBig;
	[SerializeField]
	private TextMesh btn_buy_starter1;
	[SerializeField]
	private TextMesh btn_buy_starter2;
	[SerializeField]
	private TextMesh bundlePriceText;
    /// <summary>
    /// Localized prices for offer1 to offer6 at indices 0 to 5, written by the price query. Start
    /// allocates the array before that query can write into it.
    /// </summary>
    private string[] offersPrices;
	/// <summary>
	/// Current push offer id, read from PushesManager by several methods. OnPurchaseSuccess
	/// compares purchased ids against it.
	/// </summary>
	private string offerID;

	/// <summary>
	/// Analytics labels set by a power-up button and sent only when its virtual transaction
	/// succeeds; accept, not-enough and cancel all clear them.
	/// </summary>
	private string _EventCategory = string.Empty;
	private string _EventAction = string.Empty;
	private string _EventLabel = string.Empty;

	[Header("Store Items")]
	[SerializeField]
	private GameObject[] storeProducts = null;
	[SerializeField]
	private GameObject videoReward	 = null;
	[SerializeField]
	private GameObject storeOffer	 = null;
	[SerializeField]
	private GameObject starterPack1	 = null;
	[SerializeField]
	private GameObject starterPack2	 = null;
	[SerializeField]
	private GameObject offersBundle	 = null;
	[SerializeField]
	private GameObject offersOffer	 = null;
	/// <summary>
	/// Number of offer cards shown by the last OrderOfferProducts run, used to size OffersLimit.
	/// </summary>
	private int	_offersCount			= 0;
	[SerializeField]
	private GameObject _btnLeft;
	[SerializeField]
	private GameObject _btnRight;
	[SerializeField]
	private GameObject noVideoAvailable;
	[SerializeField]
	private GameObject _guiStore;
	[SerializeField]
	private GameObject _guiConfirmProduct;
	[SerializeField]
	private GameObject _guiNoEnought;	
	[SerializeField]
	private MultilanguageTextMesh _guiConfirmText;
    [SerializeField]
	private TextMesh medkits;
	[SerializeField]
	private TextMesh pulses;
    [SerializeField]
	private TextMesh Starter1Text;
	[SerializeField]
	private TextMesh Starter2Text;
	/// <summary>
	/// Pending virtual purchase built by a power-up button. ShowGUIConfirm(true) reads its price
	/// and quantity, so it must be set before that call; AcceptProductTransactionOnClick consumes
	/// it.
	/// </summary>
	private Market.TransactionVirtual currentTransaction;

	
	#endregion
	#region Private Var
	//Touch
	private bool touchEnabled = true;
	/// <summary>
	/// Handle of the anchor move still running, kept so MoveAnchor can stop it before starting
	/// another.
	/// </summary>
	private Coroutine moveCoroutine;
	/// <summary>
	/// Set only when this screen starts a rewarded ad, so onAdRewardedClosed pays out only for
	/// those ads.
	/// </summary>
	private bool _videoCash = false;

	/// <summary>
	/// Last read counts of pulses and repair kits, copied into the pulses and medkits texts.
	/// </summary>
	private int _availablePulses = 0;
	private int _availableMedkit= 0;

    //Starter Pack Offer
    bool updateSPOfferTime;
    /// <summary>
    /// Starter-pack deadline read from PlayerPrefs. Update counts down to it while
    /// updateSPOfferTime is set.
    /// </summary>
    private DateTime expirationDTSP;
    private TimeSpan availableTSSP;
    /// <summary>
    /// Localized unit labels cached by InitializeOffersTimer for the countdown text.
    /// </summary>
    string days;
    string hours;
    string minutes;
    string seconds;

	public bool comesFromStarterButton = false;

	#endregion

	#region MonoBehaviour
	void Start() {
		offersPrices = new string[6];
		// The price query runs in the background; its callback fills offersPrices, so the
		// allocation on the line above must come first.
		StartCoroutine(ShowProductDetailsAsync());
		// OnDestroy removes this same listener.
		IxviRo.GetInstance().AddListener(this);
		noVideoAvailable.SetActive(false);
		_guiConfirmProduct.SetActive(false);
		PowerUpButton.SetActive(true);
		_videoCash = false;
		_btnLeft.SetActive(false);
		_btnRight.SetActive(true);
        
		// The rewarded button shows only when an ad is ready and the property adStoreEnabled
		// equals 1. A missing property counts as enabled because of the default 1.
		RewardedButton.SetActive (IxviRo.GetInstance ().IsRewardedAdAvailableToShow() && IxviRo.GetInstance().GetIntProperty("adStoreEnabled",1)==1);
		_EventCategory = string.Empty;
      	_EventAction = string.Empty;
      	_EventLabel = string.Empty;

		// When a CarSelectionController object exists in the scene, the store section opens and
		// the power-ups tab is hidden.
		if (GameObject.Find("CarSelectionController")) {
			btn_storeOnClick();
			PowerUpButton.SetActive(false);
		}

		// The offers tab shows only when CheckForOfferProducts finds at least one card to display.
		if (CheckForOfferProducts()) {
			OffersButton.SetActive(true);
		}
		else {
			OffersButton.SetActive(false);
		}
	}

	void OnDestroy() {
		IxviRo.GetInstance().RemoveListener(this);
	}

	public override void SetGuiActive(bool active) {
		
		if(active){
			// Both remove-ads objects hide once the removeAds product reports it is bought.
			removeAdsButton.SetActive(!(ZombieStore.instance.FindProduct("removeAds").IsBought()));
			removeAdsText.SetActive(!(ZombieStore.instance.FindProduct("removeAds").IsBought()));

			confirm.SetActive(false);
			// The screen's own money bar shows only when no UpdateLabelMoney object exists in the
			// scene.
			moneyBar.SetActive(FindObjectOfType<UpdateLabelMoney>() == null);
			
			// Store card layout waits for the player stat type and runs later, in
			// OrderStoreProducts, as the callback.
			ZombieGooglePlayGames.Instance.GetPlayerStatType(OrderStoreProducts);

			touchEnabled = true;
			_availableMedkit = (int)Market.Store.Current.FindProduct("repairKit").Quantity;
			_availablePulses = (int)Market.Store.Current.FindProduct("pulse").Quantity;
			medkits.text = _availableMedkit.ToString();
			pulses.text = _availablePulses.ToString();
			PowerUpButton.SetActive(true);
			
			// Once the starter pack has been initialized, more than seven days since the stored
			// first-show time sets SPExpired permanently; for example, a first show 8 days ago
			// gives TotalDays 8 > 7. Convert.ToInt64 throws if the stored string is not a number.
			if (PlayerPrefs.GetInt("StarterPackInitialized",0) == 1) {
				long tempInicio = Convert.ToInt64(PlayerPrefs.GetString("StarterPackFirstDayTime"));	
				DateTime firstDayTime = DateTime.FromBinary(tempInicio);	
				DateTime currentDT = DateTime.Now;
				if ((currentDT - firstDayTime).TotalDays > 7) {
					PlayerPrefs.SetInt("SPExpired",1);
				}
			}
			
			// When starter packs are expired or both are bought, the offers tab hides and the
			// store or power-ups section opens instead.
			if (PlayerPrefs.GetInt("SPExpired",0) == 1 || (PlayerPrefs.GetInt("starterPack1Bought",0) == 1 && PlayerPrefs.GetInt("starterPack2Bought",0) == 1)) {
				OffersButton.SetActive(false);

				if (GameObject.Find("CarSelectionController")) {
					btn_storeOnClick();
					PowerUpButton.SetActive(false);
				}
				else {
					btn_powerupsOnClick();
					PowerUpButton.SetActive(true);
				}
				
			}
			else if (GameObject.Find("CarSelectionController")) {
				btn_storeOnClick();
				PowerUpButton.SetActive(false);
			}
			else {
				OffersButton.SetActive(true);
				// Offers open after 0.1 s through Invoke, which looks the method up by name, so
				// renaming btn_OffersOnClick silently stops this call.
				Invoke("btn_OffersOnClick",0.1f);	
				PowerUpButton.SetActive(true);
			}
		RewardedButton.SetActive (IxviRo.GetInstance().IsRewardedAdAvailableToShow() && IxviRo.GetInstance().GetIntProperty("adStoreEnabled",1)==1);
		}else {
			

		}
		base.SetGuiActive(active);
	}

	/// <summary>
	/// Waits one frame, then polls every second until StoreIAP reports it is initialized. It then
	/// queries prices for fifteen product ids and writes each localized price into its text or
	/// offersPrices slot.
	/// </summary>
	IEnumerator ShowProductDetailsAsync() {
		yield return null;
		var billing = ZombieStore.instance.GetComponent<Market.StoreIAP>();
	    while (!billing.IsInitialized()) {
			yield return new WaitForSeconds(1f);
		}
		string[] pids = {"cashPack1","cashPack2", "cashPack3","cashPack4", "cashPack5","cashPack6", "starterPack1", "starterPack2", "bundlePack", "offer1", "offer2", "offer3", "offer4", "offer5", "offer6"};
		ZombieStore.instance.QueryProductPrices(pids, products => {
			// An empty result starts this whole coroutine again, so the loading popup stays up and
			// the query repeats after the next initialization check.
			if(products.Length == 0){
				StartCoroutine(ShowProductDetailsAsync());
			}else{
				loadingpopup.SetActive(false);
			}
			for (int i = 0; i < products.Length; i++) {
				if(products[i].definition.id == "cashPack1"){
					btn_buy_pack1_text.text = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "cashPack2"){
					btn_buy_pack2_text.text = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "cashPack3"){
					btn_buy_pack3_text.text = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "cashPack4"){
					btn_buy_pack4_text.text = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "cashPack5"){
					btn_buy_pack5_text.text = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "cashPack6"){
					btn_buy_pack6_text.text = products[i].metadata.localizedPriceString;
				}
				else if(products[i].definition.id == "starterPack1"){
					btn_buy_starter1.text = products[i].metadata.localizedPriceString;
				}
				else if(products[i].definition.id == "starterPack2"){
					btn_buy_starter2.text = products[i].metadata.localizedPriceString;
				}
				else if(products[i].definition.id == "bundlePack"){
					bundlePriceText.text = products[i].metadata.localizedPriceString;
				}
				else if(products[i].definition.id == "offer1"){
					offersPrices[0] = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "offer2"){
					offersPrices[1] = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "offer3"){
					offersPrices[2] = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "offer4"){
					offersPrices[3] = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "offer5"){
					offersPrices[4] = products[i].metadata.localizedPriceString;
				}else if(products[i].definition.id == "offer6"){
					offersPrices[5] = products[i].metadata.localizedPriceString;
				}
				
			}
			// The current push offer picks its cash-pack label and price for both the small and
			// big offer cards. An id other than offer1 to offer6 leaves those texts unchanged.
			offerID = PushesManager.Instance.currentIAPOffer;
			if (offerID != string.Empty) {
				switch (offerID) {
					case "offer1":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack1");
						offerPriceText.text = offersPrices[0];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack1");
						offerPriceTextBig.text = offersPrices[0];
						break;

					case "offer2":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack2");
						offerPriceText.text = offersPrices[1];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack2");
						offerPriceTextBig.text = offersPrices[1];
						break;

					case "offer3":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack3");
						offerPriceText.text = offersPrices[2];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack3");
						offerPriceTextBig.text = offersPrices[2];
						break;

					case "offer4":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack4");
						offerPriceText.text = offersPrices[3];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack4");
						offerPriceTextBig.text = offersPrices[3];
						break;

					case "offer5":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack5");
						offerPriceText.text = offersPrices[4];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack5");
						offerPriceTextBig.text = offersPrices[4];
						break;

					case "offer6":
						offerValueText.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack6");
						offerPriceText.text = offersPrices[5];
						offerValueTextBig.text = BxNativeLanguage.Instance.GetLanguageValue("lblCashPack6");
						offerPriceTextBig.text = offersPrices[5];
						break;

					default:
						break;
				}
			}
		});
	}

	/// <summary>
	/// Callback from GetPlayerStatType. It places the optional store offer card and then the cash
	/// packs and video reward in a row, one productsSeparation apart, in an order chosen by the
	/// stat type.
	/// </summary>
	void OrderStoreProducts(ePlayerStatType _playerStatType) {
		Vector3 _offset	 		= videoReward.transform.localPosition;
		// The row starts at x = -productsSeparation and keeps the y and z of the video card.
		_offset.x				= -productsSeparation;
		offerID = PushesManager.Instance.currentIAPOffer;
		// The limit leaves two cards without scroll room. With 6 products and multiplier -2 it is
		// (6 - 2) * -2 = -8; an offer card adds one more step, giving -10.
		StoreLimit = (storeProducts.Length -2 ) * StoreLimitMultiplier;
		
		if ((offerID != null) && (offerID != string.Empty)) {
			// The offer card takes the first slot and pushes every later card one step right.
			storeOffer.SetActive(true);
			storeOffer.transform.localPosition = _offset;			
			_offset.x += productsSeparation;
			StoreLimit += StoreLimitMultiplier;
		}
		else {
			storeOffer.SetActive(false);
		}

		switch(_playerStatType) {
			// Low spenders get products in reverse index order with the video card last. With
			// spacing 2 and no offer, indices 5 down to 0 land at x = -2, 0, 2, 4, 6, 8 and the
			// video card at 10.
			case ePlayerStatType.lowNPSpenders:
				for (int i = storeProducts.Length - 1; i >= 0 ; i--) {
					storeProducts[i].transform.localPosition = _offset;
					_offset.x += productsSeparation;
				}
				videoReward.transform.localPosition = _offset;
				break;
			case ePlayerStatType.highNPSpenders:
				// High spenders get indices 2 and up first, then index 1, then index 0, with the
				// video card last. This needs at least two products.
				for (int i = 2; i < storeProducts.Length; i++) {
					storeProducts[i].transform.localPosition = _offset;
					_offset.x += productsSeparation;
				}
				storeProducts[1].transform.localPosition = _offset;
				_offset.x += productsSeparation;
				storeProducts[0].transform.localPosition = _offset;
				_offset.x += productsSeparation;
				videoReward.transform.localPosition = _offset;
				break;
			default:
				// Other stat types put the video card first at the start x, and each product one
				// step further along.
				videoReward.transform.localPosition	= _offset;				
				for (int i = 0; i < storeProducts.Length; i++) {
					_offset.x				+= productsSeparation;
					storeProducts[i].transform.localPosition = _offset;
				}
				break;
		}

		// Resets the anchor's world x to 0 so the section opens scrolled to its first card.
		_offset = StoreAnchor.transform.position;
		_offset.x = 0;
		StoreAnchor.transform.position = _offset;

	}

	void OrderOfferProducts() {

		Vector3 _offset				= videoReward.transform.localPosition;
		// Offers start at 4 - offersSeparation, which is -2 with the default of 6.
		_offset.x					= - offersSeparation + 4;
		_offersCount = 0;

		// Every card is hidden first, so only those that pass the checks below are shown.
		starterPack1.SetActive(false);
		starterPack2.SetActive(false);
		offersBundle.SetActive(false);
		offersOffer.SetActive(false);
		offerID = PushesManager.Instance.currentIAPOffer;

		//Starter Pack Pagination
		if ((PlayerPrefs.GetInt("starterPack1Bought",0) == 0) && (PlayerPrefs.GetInt("SPExpired",0) == 0)) {
			// Each visible card takes the next slot and adds one to _offersCount; the two starter
			// packs show until bought or expired.
			starterPack1.SetActive(true);			
			starterPack1.transform.localPosition = _offset;
			_offset.x += offersSeparation;
			_offersCount++;
		}

		if ((PlayerPrefs.GetInt("starterPack2Bought",0) == 0) && (PlayerPrefs.GetInt("SPExpired",0) == 0)) {
			starterPack2.SetActive(true);			
			starterPack2.transform.localPosition = _offset;
			_offset.x += offersSeparation;
			_offersCount++;
		}

		//Bundling Pagination
		if (PlayerPrefs.GetInt("bundleBought",0) == 0) {
			// The bundle card shows until bundleBought is recorded, with no expiry.
			offersBundle.SetActive(true);			
			offersBundle.transform.localPosition = _offset;
			_offset.x += offersSeparation;
			_offersCount++;
		}

		
		if ((offerID != null) && (offerID != string.Empty)) {
			// The push offer card shows whenever PushesManager reports a non-empty offer id.
			offersOffer.SetActive(true);			
			offersOffer.transform.localPosition = _offset;
			_offset.x += offersSeparation;			
			_offersCount++;
		}

		// Three cards give (3 - 1) * -6 = -12. One card gives a limit of 0, so that section cannot
		// scroll.
		OffersLimit = (_offersCount - 1) * OffersLimitMultiplier;
		
		
		// Resets the anchor's world x to 0 so the offers open at the first card.
		_offset = OffersAnchor.transform.position;
		_offset.x = 0;
		OffersAnchor.transform.position = _offset;
	}

	/// <summary>
	/// Returns true when at least one offer card would show, using the same conditions as
	/// OrderOfferProducts. It also refreshes offerID as a side effect.
	/// </summary>
	bool CheckForOfferProducts() {
		bool result = false;

		offerID = PushesManager.Instance.currentIAPOffer;
		//Starter Pack available
		if ((PlayerPrefs.GetInt("starterPack1Bought",0) == 0) && (PlayerPrefs.GetInt("SPExpired",0) == 0)) {
			result = true;
		}
		if ((PlayerPrefs.GetInt("starterPack2Bought",0) == 0) && (PlayerPrefs.GetInt("SPExpired",0) == 0)) {
			result = true;
		}
		//Bundling available
		if (PlayerPrefs.GetInt("bundleBought",0) == 0) {
			result = true;
		}
		//Offer available
		if ((offerID != null) && (offerID != string.Empty)) {
			result = true;
		}

		return result;
	}

	/// <summary>
	/// On the first call it stores the first-show time and a deadline seven days later as
	/// DateTime.ToBinary strings. On every call it reloads the deadline and writes the countdown
	/// text for both starter cards.
	/// </summary>
	void InitializeOffersTimer() {
		
		if (PlayerPrefs.GetInt("StarterPackInitialized",0) == 0) {
			PlayerPrefs.SetInt("StarterPackInitialized",1);
			PlayerPrefs.SetString("StarterPackFirstDayTime",DateTime.Now.ToBinary().ToString());				
			PlayerPrefs.SetString("StarterPackExpirationDayTime",DateTime.Now.AddDays(7).ToBinary().ToString());
			// An offer time is stored only when OfferEnabled is 1 and
			// Game.instance.CheckForOffer() returns true.
			if ((PlayerPrefs.GetInt("OfferEnabled",0) == 1) && (Game.instance.CheckForOffer())) {
				PlayerPrefs.SetString("OfferDayTime",DateTime.Now.ToBinary().ToString());
			}
		}
		
		long tempExp = Convert.ToInt64(PlayerPrefs.GetString("StarterPackExpirationDayTime"));	
		expirationDTSP  = DateTime.FromBinary(tempExp);
		availableTSSP = expirationDTSP - DateTime.Now;

		days = BxNativeLanguage.Instance.GetLanguageValue("lblDays");
		hours = BxNativeLanguage.Instance.GetLanguageValue("lblHours");
		minutes = BxNativeLanguage.Instance.GetLanguageValue("lblMinutes");
		seconds = BxNativeLanguage.Instance.GetLanguageValue("lblSeconds");

		// Picks the countdown format. A day or more shows days and hours and starts no per-frame
		// refresh; for example, 30 h left gives 1 day and 6 hours. Less than a day shows hours and
		// minutes, and less than an hour shows minutes and seconds; both of these turn on the
		// refresh in Update.
		if ((int)availableTSSP.TotalHours >= 24) {
			Starter1Text.text = availableTSSP.Days.ToString() + days + " " + availableTSSP.Hours.ToString() + hours + " ";
			Starter2Text.text = availableTSSP.Days.ToString() + days + " " + availableTSSP.Hours.ToString() + hours + " ";
		}
		else if ((int)availableTSSP.TotalMinutes >= 60) {
			Starter1Text.text = availableTSSP.Hours.ToString() + hours + " " + availableTSSP.Minutes.ToString() + minutes + " ";
			Starter2Text.text = availableTSSP.Hours.ToString() + hours + " " + availableTSSP.Minutes.ToString() + minutes + " ";
			updateSPOfferTime = true;
		}
		else {
			Starter1Text.text = availableTSSP.Minutes.ToString() + minutes + " " + availableTSSP.Seconds.ToString() + seconds + " ";
			Starter2Text.text = availableTSSP.Minutes.ToString() + minutes + " " + availableTSSP.Seconds.ToString() + seconds + " ";
			updateSPOfferTime = true;
		}
		
	}

	void Update(){
		// Escape closes the topmost popup in a fixed order: confirm, not-enough, product confirm,
		// then no-video. With none open, it leaves the screen as the back button does.
		if(inputActive && Input.GetKeyDown(KeyCode.Escape)){
			if (confirm.activeSelf) {
				AcceptConfirmOnClick();
			}else if (_guiNoEnought.activeSelf) {
				_guiNoEnought.SetActive(false);
				_guiStore.SetActive(true);
			}else if (_guiConfirmProduct.activeSelf) {
				_guiConfirmProduct.SetActive(false);
				_guiStore.SetActive(true);
			}else if (noVideoAvailable.activeSelf) {
				noVideoAvailable.SetActive(false);
				_guiStore.SetActive(true);
				CheckRewardedButton();
			}else
				btn_backOnClick();
		}
		if (loadingpopup.activeSelf) {
				// Rotates the loading wheel at 180 degrees per second while the popup is visible.
				loadingWeel.transform.Rotate(Vector3.back * 180 * Time.deltaTime);
		}
        
        // Refreshes the starter countdown every frame. When it reaches zero, it sets SPExpired,
        // opens power-ups and reruns SetGuiActive(true), which then hides the offers tab.
        if (updateSPOfferTime == true){
            availableTSSP = expirationDTSP - DateTime.Now;

            if ((int)availableTSSP.TotalMinutes >= 60) {
                Starter1Text.text = availableTSSP.Hours.ToString() + hours + " " + availableTSSP.Minutes.ToString() + minutes + " ";
                Starter2Text.text = availableTSSP.Hours.ToString() + hours + " " + availableTSSP.Minutes.ToString() + minutes + " ";
            }
            else if (availableTSSP.TotalSeconds > 0 ) {
                Starter1Text.text = availableTSSP.Minutes.ToString() + minutes + " " + availableTSSP.Seconds.ToString() + seconds + " ";
                Starter2Text.text = availableTSSP.Minutes.ToString() + minutes + " " + availableTSSP.Seconds.ToString() + seconds + " ";
                updateSPOfferTime = true;
            }
            else {
                updateSPOfferTime = false;
                PlayerPrefs.SetInt("SPExpired",1);
				btn_powerupsOnClick();
                SetGuiActive(true);
            }
            
        }
    }
	void OnApplicationPause(bool pauseStatus)
	{
	    // On resume, reopens whichever section is active so that its prices, layout and counters
	    // are rebuilt.
	    if(!pauseStatus){
			if (Offers.activeSelf)
				{
				btn_OffersOnClick();	
				}
				else if (Store.activeSelf) 
				{
					btn_storeOnClick();
				}
				else
				{
					btn_powerupsOnClick();
				}
		}
	}
	#endregion

	#region Storecontroller Logic
	void btn_moneyOnClick(){
		AudioController.instance.PlayButtonSound();
		// Grants money through ZombieStore.TestGiveMoney without any purchase.
		ZombieStore.instance.TestGiveMoney();
	}
	void btn_buy_pack1OnClick(){
		AudioController.instance.PlayButtonSound();
		// Real-money packs go through BuyInapp, and OnPurchaseSuccess receives the result.
		ZombieStore.instance.BuyInapp("cashPack1",OnPurchaseSuccess);
	}
	void btn_buy_pack2OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack2",OnPurchaseSuccess);
	}

	void btn_buy_pack3OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack3",OnPurchaseSuccess);
	}
	void btn_buy_pack4OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack4",OnPurchaseSuccess);
	}
	void btn_buy_pack5OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack5",OnPurchaseSuccess);
	}
	void btn_buy_pack6OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack6",OnPurchaseSuccess);
	}
	void btn_starter1OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("starterPack1",OnPurchaseSuccess);
	}
	void btn_starter2OnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("starterPack2",OnPurchaseSuccess);
	}
	void btn_buy_offerOnClick(){
		AudioController.instance.PlayButtonSound();
		// Buys whichever offer id was last read into offerID.
		ZombieStore.instance.BuyInapp(offerID,OnPurchaseSuccess);
	}
	void btn_buy_bundleOnClick(){
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("bundlePack",OnPurchaseSuccess);
	}
	void btn_repair1OnClick(){
		AudioController.instance.PlayButtonSound();
		
		// Sets the unit price on the shared repairKit product before building the transaction. The
		// 1, 5 and 15 packs cost 3000, 2700 and 2550 per unit, so their totals are 3000, 13500 and
		// 38250.
		var item = ZombieStore.instance.FindZombieProduct("repairKit");
		item.Price = 3000;
		var transaction = ZombieStore.instance.BuyZombieProduct ("repairKit", 1, false);
		// A null transaction shows no popup. Otherwise the transaction is kept in
		// currentTransaction until the player confirms or cancels it.
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Repair Kit 1";
			ShowGUIConfirm(true);
		}


	}
	void btn_repair5OnClick(){
		AudioController.instance.PlayButtonSound();
		var item = ZombieStore.instance.FindZombieProduct("repairKit");
		item.Price = 2700;
		var transaction = ZombieStore.instance.BuyZombieProduct ("repairKit", 5, false);
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Repair Kit 5";
			ShowGUIConfirm(true);
		}
	}
	void btn_repair15OnClick(){
		AudioController.instance.PlayButtonSound();
		var item = ZombieStore.instance.FindZombieProduct("repairKit");
		item.Price = 2550;
		TransactionVirtual transaction = ZombieStore.instance.BuyZombieProduct ("repairKit", 15, false);
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Repair Kit 15";
			ShowGUIConfirm(true);
		}
	}
	void btn_moneyVideoOnClick(){
		AudioController.instance.PlayButtonSound();
		// Hides the rewarded button at once. When an ad can be shown, it blocks input and marks
		// _videoCash before showing it; the result arrives in onAdRewardedClosed.
		RewardedButton.SetActive(false);
		if (IxviRo.GetInstance().IsRewardedAdAvailableToShow() && IxviRo.GetInstance().GetIntProperty("adStoreEnabled",1)==1) {
			inputActive = false;
			_videoCash = true;
			IxviRo.GetInstance().SetAdReward(5000);
			IxviRo.GetInstance().ShowRewardedAd("");
		}else{	
			_guiStore.SetActive(false);
			noVideoAvailable.SetActive(true);
		}
	}
	void btn_tesla1OnClick(){
		AudioController.instance.PlayButtonSound();
		// Pulse unit prices are 2000, 1800 and 1700 for packs of 1, 10 and 20, giving totals of
		// 2000, 18000 and 34000.
		var item = ZombieStore.instance.FindZombieProduct("pulse");
		item.Price = 2000;
		var transaction = ZombieStore.instance.BuyZombieProduct ("pulse", 1, false);
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Tesla Pulse 1";
			ShowGUIConfirm(true);
		}
	}
	void btn_tesla10OnClick(){
		AudioController.instance.PlayButtonSound();
		var item = ZombieStore.instance.FindZombieProduct("pulse");
		item.Price = 1800;
		var transaction = ZombieStore.instance.BuyZombieProduct ("pulse", 10, false);
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Tesla Pulse 10";
			ShowGUIConfirm(true);
		}
	}
	void btn_tesla20OnClick(){
		AudioController.instance.PlayButtonSound();
		var item = ZombieStore.instance.FindZombieProduct("pulse");
		item.Price = 1700;
		var transaction = ZombieStore.instance.BuyZombieProduct ("pulse", 20, false);
		if (transaction != null) {
			currentTransaction = transaction;
            _EventCategory = "Power-Ups";
            _EventAction = "Purchased";
            _EventLabel = "Tesla Pulse 20";
			ShowGUIConfirm(true);
		}
	}
	void btn_remove_adsOnClick(){
		AudioController.instance.PlayButtonSound();
		// Remove-ads goes through the same in-app path; OnPurchaseSuccess then hides its button
		// and text.
		ZombieStore.instance.BuyInapp("removeAds",OnPurchaseSuccess);
	}
	void AcceptRewardFailedOnClick(){
		AudioController.instance.PlayButtonSound();
		noVideoAvailable.SetActive(false);
		_guiStore.SetActive(true);
		// Reformats the video reward label only while the store is visible. UpdateText reloads the
		// template, and string.Format fills its placeholder with coinsForVideo in N0 format, so
		// 5000 becomes "5,000" in an English culture.
		if (Store.activeInHierarchy) {
			MultilanguageTextMesh reward = videoReward.GetComponentInChildren<MultilanguageTextMesh>();
			if(reward != null){
				reward.UpdateText();
				reward.text.text = string.Format(reward.text.text, Configuration.Instance.coinsForVideo.ToString("N0", Configuration.Instance.currentCulture));
				videoReward.GetComponent<SetRenderQueue>().SetProperties();
			}				
		}
	}
	void btn_powerupsOnClick(){
		// Turning PowerUps off and then on makes Unity run its disable and enable handlers again.
		// The chosen tab button moves to z = -0.5 and the others to 0.5.
		PowerUps.SetActive(false);
		PowerUps.SetActive(true);
		Vector3 _pos = PowerUpButton.transform.localPosition;
		_pos.z = -.5f;
		PowerUpButton.transform.localPosition = _pos;
		
		Store.SetActive(false);
		Offers.SetActive(false);
		_pos = StoreButton.transform.localPosition;
		_pos.z = .5f;
		StoreButton.transform.localPosition = _pos;
		_pos = OffersButton.transform.localPosition;
		_pos.z = .5f;
		OffersButton.transform.localPosition = _pos;
		if (CheckForOfferProducts()) {
			OffersButton.SetActive(true);
		}
		else {
			OffersButton.SetActive(false);
		}
		// Snaps the power-ups anchor and sets the arrow buttons before the counters refresh.
		ScrollAreaOnPointerUp();
		_availableMedkit = (int)Market.Store.Current.FindProduct("repairKit").Quantity;
		_availablePulses = (int)Market.Store.Current.FindProduct("pulse").Quantity;
		medkits.text = _availableMedkit.ToString();
		pulses.text = _availablePulses.ToString();
		AnalyticsController.instance.SendScreen("PowerUps");
	}

	void btn_OffersOnClick() {
		// Lays out the offer cards while the section is inactive, then activates it. Prices are
		// queried again on every opening.
		Offers.SetActive(false);
		StartCoroutine(ShowProductDetailsAsync());
		OrderOfferProducts();
		Offers.SetActive(true);

		Vector3 _pos = OffersButton.transform.localPosition;
		_pos.z = -.5f;
		OffersButton.transform.localPosition = _pos;
		
		Store.SetActive(false);
		PowerUps.SetActive(false);
		_pos = StoreButton.transform.localPosition;
		_pos.z = .5f;
		StoreButton.transform.localPosition = _pos;
		_pos = PowerUpButton.transform.localPosition;
		_pos.z = .5f;
		PowerUpButton.transform.localPosition = _pos;
		ScrollAreaOnPointerUp();
		AnalyticsController.instance.SendScreen("Promotions");
	}
	
	void btn_storeOnClick() {
		
		Store.SetActive(false);
		// Queries prices again and asks for the stat type, whose callback reorders the cards.
		StartCoroutine(ShowProductDetailsAsync());
		ZombieGooglePlayGames.Instance.GetPlayerStatType(OrderStoreProducts);
		Store.SetActive(true);

		Vector3 _pos = PowerUpButton.transform.localPosition;
		_pos.z = .5f;
		PowerUpButton.transform.localPosition = _pos;
		
		PowerUps.SetActive(false);
		Offers.SetActive(false);
		_pos = StoreButton.transform.localPosition;
		_pos.z = -.5f;
		StoreButton.transform.localPosition = _pos;
		_pos = OffersButton.transform.localPosition;
		_pos.z = .5f;
		OffersButton.transform.localPosition = _pos;
		ScrollAreaOnPointerUp();
		if (CheckForOfferProducts()) {
			OffersButton.SetActive(true);
		}
		else {
			OffersButton.SetActive(false);
		}
		// The video card label is rebuilt with coinsForVideo each time the store opens.
		MultilanguageTextMesh reward = videoReward.GetComponentInChildren<MultilanguageTextMesh>();
		if(reward != null){
			reward.UpdateText();
			reward.text.text = string.Format(reward.text.text, Configuration.Instance.coinsForVideo.ToString("N0", Configuration.Instance.currentCulture));
			videoReward.GetComponent<SetRenderQueue>().SetProperties();
		}
		AnalyticsController.instance.SendScreen("Store");
		CheckRewardedButton();
	}
	void AcceptConfirmOnClick(){	
		// Closes the purchase confirmation and, if the store is showing, rebuilds the video reward
		// label.
		confirm.SetActive(false);
		_guiStore.SetActive(true);
		if(Store.activeInHierarchy){
			MultilanguageTextMesh reward = videoReward.GetComponentInChildren<MultilanguageTextMesh>();
			if(reward != null){
				reward.UpdateText();
				reward.text.text = string.Format(reward.text.text, Configuration.Instance.coinsForVideo.ToString("N0", Configuration.Instance.currentCulture));
				videoReward.GetComponent<SetRenderQueue>().SetProperties();
			}
		}
		
	}
	#endregion

	public void OnPurchaseSuccess(bool success, UnityEngine.Purchasing.Product product){
		// Failed purchases change nothing on screen.
		if(!success){
			return ;
		}
		
		// Starter packs and the bundle refresh the repair kit and pulse counters after purchase.
		if ((product.definition.id == "starterPack1") || (product.definition.id == "starterPack2") || (product.definition.id == "bundlePack")){
			_availableMedkit = (int)Market.Store.Current.FindProduct("repairKit").Quantity;
			_availablePulses = (int)Market.Store.Current.FindProduct("pulse").Quantity;
			medkits.text = _availableMedkit.ToString();
			pulses.text = _availablePulses.ToString();
		}
		AnalyticsController.instance.SaveEvent("IAP", "Purchased", product.definition.id, 1);
		confirm.SetActive(true);
		_guiStore.SetActive(false);
		removeAdsButton.SetActive(!(ZombieStore.instance.FindProduct("removeAds").IsBought()));
		removeAdsText.SetActive(!(ZombieStore.instance.FindProduct("removeAds").IsBought()));
		// Recording starterPack1Bought or starterPack2Bought hides that card from then on, through
		// CheckForOfferProducts and OrderOfferProducts.
		if(product.definition.id == "starterPack1"){				
			NotificationSchedduler.instance.RemoveStarterPackNotification();
			PlayerPrefs.SetInt("starterPack1Bought",1);
			PlayerPrefs.SetInt("starterPackBought",1);
			btn_powerupsOnClick();
		}
		if(product.definition.id == "starterPack2"){
			NotificationSchedduler.instance.RemoveStarterPackNotification();
			PlayerPrefs.SetInt("starterPack2Bought",1);
			PlayerPrefs.SetInt("starterPackBought",1);
			btn_powerupsOnClick();
		}

		if(product.definition.id == "bundlePack"){
			PlayerPrefs.SetInt("bundleBought",1);
			btn_powerupsOnClick();
		}
		// A purchase matching the current push offer is reported to PushesManager, and the store
		// section reopens.
		if(product.definition.id == offerID){
			PushesManager.Instance.BuyIAPOffer(offerID);
            btn_storeOnClick();
		}
	}

	void btn_backOnClick() {
		AudioController.instance.PlayButtonSound();
		// With a CarSelectionController present, it navigates back with that controller's
		// HideGUIConfirm as the callback. Otherwise it calls checkTesla on any CarController and
		// navigates back plainly.
		CarSelectionController cs = FindObjectOfType<CarSelectionController>();
		if (cs) {
			GuiManager.instance.ChangeGUIBack(cs.HideGUIConfirm);	
			cs.AcceptYourMediocrityOnClick();
		}
		else {
		CarController cc = FindObjectOfType<CarController>();
		if(cc)
		{
		 cc.checkTesla();
		}
		GuiManager.instance.ChangeGUIBack();
		}
	}

	public void HideGUIConfirm() {
		ShowGUIConfirm(false); 
	}

	/// <summary>
	/// With true, it builds the confirm text from lblConfirm, replacing "#" with the total and "$"
	/// with an inline currency quad, then swaps the store for the popup. With false, it clears
	/// currentTransaction and returns to the store.
	/// </summary>
	void ShowGUIConfirm(bool value)
	{
		if(value)
		{
			string lblConfirm = BxNativeLanguage.Instance.GetLanguageValue("lblConfirm");
			_guiConfirmText.ResizeText();
			_guiConfirmText.SetFont();
			// The total is price times quantity, each truncated to int first; 15 repair kits at
			// 2550 give 38250.
			int sum = (int)currentTransaction.Price * (int) currentTransaction.Quantity;
			
			// When currentLanguage is 3, the total is formatted with the "es" culture instead of
			// currentCulture.
			if(Configuration.Instance.currentLanguage == 3) {
				CultureInfo spanishCulture = CultureInfo.CreateSpecificCulture("es");
				lblConfirm = lblConfirm.Replace("#",sum.ToString("n0", spanishCulture));
			}
			else 
				lblConfirm = lblConfirm.Replace("#",sum.ToString("n0", Configuration.Instance.currentCulture));
				
			// GiftBox currency uses a different quad size and offset for the "$" icon.
			if((currentTransaction.Product as ZombieProduct).CurrencyId == "GiftBox")
				lblConfirm = lblConfirm.Replace("$","<quad material=1 size=100  x=-.15 y=-.17 width=0.68 height=1.0 />");
			else
				lblConfirm = lblConfirm.Replace("$","<quad material=1 size=00  x=.66 y=1.4 width=.76 height=.45 />");
			_guiConfirmText.text.text = lblConfirm;
			_guiConfirmProduct.SetActive(true);
			_guiStore.SetActive(false);
			
		}else {
			currentTransaction = null;
			_guiConfirmProduct.SetActive(false);
			_guiStore.SetActive(true);
			if(Store.activeInHierarchy){
				MultilanguageTextMesh reward = videoReward.GetComponentInChildren<MultilanguageTextMesh>();
				if(reward != null){
					reward.UpdateText();
					reward.text.text = string.Format(reward.text.text, Configuration.Instance.coinsForVideo.ToString("N0", Configuration.Instance.currentCulture));
					videoReward.GetComponent<SetRenderQueue>().SetProperties();
				}				
			}
		}
		

	}

	void AcceptProductTransactionOnClick(){
		AudioController.instance.PlayButtonSound();
		// Checks the currency stock against price times quantity before buying; 5 kits at 2700
		// need a stock of at least 13500. Analytics is sent only when BuyTransactionVirtual
		// returns true.
		string currency = ZombieStore.instance.FindZombieProduct(currentTransaction.Product.Id).CurrencyId;
		if(ZombieStore.instance.FindCurrency(currency).Stock >= currentTransaction.Price* currentTransaction.Quantity){
			if(ZombieStore.instance.BuyTransactionVirtual(currentTransaction))
			{
				AnalyticsController.instance.SaveEvent(_EventCategory, _EventAction, _EventLabel, 1);
			}
			ShowGUIConfirm(false);
            _EventCategory = string.Empty;
            _EventAction = string.Empty;
            _EventLabel = string.Empty;
		}else {
			// On a shortfall, the not-enough popup replaces the product popup. currentTransaction
			// stays set until AcceptNotEnoughOnClick calls ShowGUIConfirm(false).
			_guiConfirmProduct.SetActive(false);
			_guiNoEnought.SetActive(true);
            _EventCategory = string.Empty;
            _EventAction = string.Empty;
            _EventLabel = string.Empty;
		}	
		// Counters refresh after both outcomes.
		_availableMedkit = (int)Market.Store.Current.FindProduct("repairKit").Quantity;
		_availablePulses = (int)Market.Store.Current.FindProduct("pulse").Quantity;
		medkits.text = _availableMedkit.ToString();
		pulses.text = _availablePulses.ToString();
	}
	void CancelProductTransactionOnClick(){
		AudioController.instance.PlayButtonSound();
        _EventCategory = string.Empty;
        _EventAction = string.Empty;
        _EventLabel = string.Empty;
		// Clears the pending transaction and analytics labels so a later confirm cannot reuse
		// them.
		currentTransaction = null;
		ShowGUIConfirm(false);
	}

	void AcceptNotEnoughOnClick(){
		AudioController.instance.PlayButtonSound();
		_guiNoEnought.SetActive(false);
		_guiStore.SetActive(true);
		// Returns to the store and clears the transaction kept after a shortfall.
		ShowGUIConfirm(false);
	}

	void ScrollAreaOnPointerHold(DragEventArgs pointerDrag){
		// Drags with an x delta of 1 or less are ignored. The delta is scaled by 0.015 in
		// power-ups and store and by 0.03 in offers, so a delta of 100 moves the store 1.5 units.
		// The result is clamped between the section limit and 0.
		if (Mathf.Abs(pointerDrag.deltaPosition.x)>1) {
				float offset = pointerDrag.deltaPosition.x;
				if(PowerUps.activeSelf||Store.activeSelf)
					offset *= .015f;
				else
					offset *= .03f;
				float limit = 0;	
				GameObject anchor;
				if (Store.activeSelf) {
				anchor = StoreAnchor;
				limit = StoreLimit;
				}
				else if (PowerUps.activeSelf) {
				anchor = PowerUpsAnchor;
				limit = PowerUpsLimit;
				}
				else {
				anchor = OffersAnchor;
				limit = OffersLimit;	
				}
				Vector3 newPosition = anchor.transform.localPosition + Vector3.right * offset;			
				newPosition.x = Mathf.Clamp(newPosition.x,limit,0);
				anchor.transform.localPosition = newPosition;
				// Any drag turns the arrow buttons back on, even while a button move is still
				// running.
				touchEnabled = true;
		}
	}
	/// <summary>
	/// Snaps the active anchor to a multiple of its step and sets the arrows. With store step 2,
	/// -3.4 leaves a remainder of 1.4, which is at least 1, so Ceil(-1.7) * 2 = -2 becomes -4. With
	/// -2.6, the remainder of 0.6 rounds to 0 and the anchor settles at -2.
	/// </summary>
	void ScrollAreaOnPointerUp() {
		if(!activeSelf)
			return;
		GameObject anchor;
		if (Store.activeSelf) {
			anchor = StoreAnchor;
		}else if (PowerUps.activeSelf) {
			anchor = PowerUpsAnchor;
		}else {
			anchor = OffersAnchor;
		}
		Vector3 newPosition = anchor.transform.localPosition;
		float xPosition = newPosition.x;
		float remainder = Mathf.Abs(xPosition);
		// Both arrows show by default. At 0 the left arrow hides; at or beyond the limit the right
		// arrow hides.
		_btnLeft.SetActive(true);
		_btnRight.SetActive(true);
		float lim = 0;
		float mod;
		if (PowerUps.activeSelf) {
			lim = PowerUpsLimit;
			while (remainder>=2) {
				remainder-=2;
			}
			if (remainder>=1) 
				remainder=2;
			else 
				remainder = 0;
			if (xPosition<0) {
				xPosition = Mathf.Ceil(xPosition/2)*2;
			}
			else {
				xPosition = 0;
			}
			// The remainder is subtracted only while still inside the limit, so an anchor already
			// at the limit stays there.
			if (xPosition>lim) {
				xPosition-=remainder;
			}
			if (xPosition == 0) {
				_btnLeft.SetActive(false);
			}else if (xPosition <= lim) {
				_btnRight.SetActive(false);
			}
		}else if (Store.activeSelf) {
			lim = StoreLimit;
			mod = Mathf.Abs(StoreLimitMultiplier);
			while (remainder>=mod) {
				remainder-=mod;
			}
			if (remainder>=mod/2) 
				remainder=mod;
			else 
				remainder = 0;
			if (xPosition<0) {
				xPosition = Mathf.Ceil(xPosition/mod)*mod;
			}
			else {
				xPosition = 0;
			}
			if (xPosition>lim) {
				xPosition-=remainder;
			}
			if (xPosition == 0) {
				_btnLeft.SetActive(false);
			}else if (xPosition <= lim) {
				_btnRight.SetActive(false);
			}
		}else {
			lim = OffersLimit;
			mod = Mathf.Abs(OffersLimitMultiplier);
			while (remainder>=mod) {
				remainder-=mod;
			}
			if (remainder>=mod/2) 
				remainder=mod;
			else 
				remainder = 0;
			if (xPosition<0) {
				xPosition = Mathf.Ceil(xPosition/mod)*mod;
			}
			else {
				xPosition = 0;
			}
			if (xPosition>lim) {
				xPosition-=remainder;
			}
			if (xPosition == 0) {
				_btnLeft.SetActive(false);
			}else if (xPosition <= lim) {
				_btnRight.SetActive(false);
			}
		}	
		
		MoveAnchor(anchor, xPosition, 1);
	}

	/// <summary>
	/// Stops the move still running, if any, so only one move drives the anchors.
	/// </summary>
	void MoveAnchor(GameObject anchor, float targetPosition, float time) {
		if (moveCoroutine != null)
			StopCoroutine(moveCoroutine);
		moveCoroutine = StartCoroutine(MoveToFixedPosition(anchor, targetPosition, time));
	}
	
	/// <summary>
	/// Time counts down at five times deltaTime, so a time of 1 lasts about 0.2 s and a time of 2
	/// about 0.4 s. Lerp(target, start, time) clamps t to the range 0 to 1, so a time of 2 holds
	/// the start position for the first half and finishes exactly on the target.
	/// </summary>
	IEnumerator MoveToFixedPosition(GameObject _objectToMove, float _targetPosition, float _time = 1) {
		float time = _time;
		float initialPosition = _objectToMove.transform.localPosition.x;
		while (time > 0) {
			time -= Time.deltaTime*5;
			_objectToMove.transform.localPosition = new Vector3(Mathf.Lerp(_targetPosition,initialPosition, time), _objectToMove.transform.localPosition.y, _objectToMove.transform.localPosition.z);
			yield return null;
		}
		// Arrow clicks work again only when a move runs to its end. A move stopped by MoveAnchor
		// never reaches this line.
		touchEnabled = true;
	}
	/// <summary>
	/// Steps 6 units toward 0, clamped to the section limit. It does nothing while touchEnabled is
	/// false, and it clears touchEnabled in every case.
	/// </summary>
	void btn_leftOnClick(){
		if (touchEnabled) {
			GameObject anchor;
			float lim = 0;	
			if (Store.activeSelf) {
				anchor = StoreAnchor;
				lim = StoreLimit;
			}
			else if (PowerUps.activeSelf) {
				anchor = PowerUpsAnchor;
				lim = PowerUpsLimit;
			}
			else {
				anchor = OffersAnchor;
				lim = OffersLimit;
			}
			float newPosition = anchor.transform.localPosition.x;
			newPosition += 6;
			newPosition = Mathf.Clamp(newPosition,lim,0);
			_btnLeft.SetActive(true);
			_btnRight.SetActive(true);
			if (newPosition == 0) {
				_btnLeft.SetActive(false);
			}
			MoveAnchor(anchor, newPosition, 2);
		}
		touchEnabled = false;
	}
	void btn_rightOnClick(){
		if (touchEnabled) {
			GameObject anchor;
			float lim = 0;	
			if (Store.activeSelf) {
				anchor = StoreAnchor;
				lim = StoreLimit;
			}
			else if (PowerUps.activeSelf) {
				anchor = PowerUpsAnchor;
				lim = PowerUpsLimit;
			}
			else {
				anchor = OffersAnchor;
				lim = OffersLimit;
			}
			float newPosition = anchor.transform.localPosition.x;
			// For example, from -4 with StoreLimit at -8, -10 clamps to -8, which equals the limit
			// and hides the right arrow.
			newPosition -= 6;
			newPosition = Mathf.Clamp(newPosition,lim,0);
			_btnLeft.SetActive(true);
			_btnRight.SetActive(true);
			if (newPosition == lim) {
				_btnRight.SetActive(false);
			}
			MoveAnchor(anchor, newPosition, 2);
		}
		touchEnabled = false;
	}

	#region implemented abstract members of IBXListener
	
	/// <summary>
	/// Ad-close callbacks that this screen does not react to.
	/// </summary>
	public void onAdLoadClosed ()
	{
		
	}
	
	public void onAdWinClosed ()
	{
		
	}
	
	public void onAdLoseClosed ()
	{
		
	}
	
	public void onAdExitClosed ()
	{
		
	}

	public void onAdRewardedClosed(bool success) {
		// Restores input first. Only an ad started here, marked by _videoCash, pays out: success
		// gives coinsForVideo of Cash and shows the confirm popup, and failure shows the no-video
		// popup.
		inputActive = true;
		
		if (_videoCash) {
			if (success) {
				confirm.SetActive(true);
				_guiStore.SetActive(false);
				_videoCash = false;
				ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"),Configuration.Instance.coinsForVideo);
			}
			else {
				_videoCash = false;
				_guiStore.SetActive(false);
				noVideoAvailable.SetActive(true);
			}
		}
		// The rewarded button is re-evaluated after every rewarded ad, whether or not this screen
		// started it.
		CheckRewardedButton();
	}

	public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
	{
	}

	#endregion
	
	/// <summary>
	/// Same visibility rule as in Start: an ad must be ready and adStoreEnabled must equal 1.
	/// </summary>
	void CheckRewardedButton(){
		RewardedButton.SetActive (IxviRo.GetInstance ().IsRewardedAdAvailableToShow() && IxviRo.GetInstance().GetIntProperty("adStoreEnabled",1)==1);

	}
}
