/*
 * A store screen. On start it waits for the billing component to initialize, then queries
 * real-money prices for eight product ids and writes them onto the button labels. It also handles
 * three kinds of purchase: in-app purchases, rewarded-video powerups, and virtual-currency
 * purchases that pass through a confirmation popup. A virtual purchase shares currentTransaction,
 * _EventCategory and _EventAction across the buy click, ShowGUIConfirm and the accept or cancel
 * handler, so those handlers expect a buy click to have stored a transaction first. Rewarded
 * videos set a reward flag and block input until onAdRewardedClosed arrives through the listener
 * registered in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class GuiStoreController1 : GuiBehaviour, IBXListener
{
    [SerializeField] private GameObject loadingpopup;
    [SerializeField] private GameObject loadingWeel;
    [SerializeField] private GameObject removeAdsButton;
    [SerializeField] private GameObject removeAdsText;
    [SerializeField] private GameObject moneyBar;
    [SerializeField] private GameObject confirm;
    [SerializeField] private GameObject PowerUps;
    [SerializeField] private GameObject Store;
    [SerializeField] private GameObject PowerUpButton;
    [SerializeField] private GameObject StoreButton;
    [SerializeField] private TextMesh btn_buy_pack1_text;
    [SerializeField] private TextMesh btn_buy_pack2_text;
    [SerializeField] private TextMesh btn_buy_pack3_text;
    [SerializeField] private TextMesh btn_buy_pack4_text;
    [SerializeField] private TextMesh btn_buy_pack5_text;
    [SerializeField] private TextMesh btn_buy_pack6_text;
    [SerializeField] private TextMesh btn_buy_medKit;
    [SerializeField] private TextMesh btn_buy_pulse;
    [SerializeField] private GameObject noVideoAvailable;
    [SerializeField] private GameObject _guiConfirmProduct;
    [SerializeField] private GameObject _guiNoEnought;
    [SerializeField] private MultilanguageTextMesh _guiConfirmText;
    /// <summary>
    /// Amounts passed to SetAdReward before a video, and granted directly in onAdRewardedClosed.
    /// </summary>
    [SerializeField] private int VideoRewardRepair = 1;
    [SerializeField] private int VideoRewardPulse = 5;

    [SerializeField] private int CashRewardRepair = 1;
    [SerializeField] private int CashRewardPulse = 5;

    /// <summary>
    /// Analytics labels for the pending virtual purchase. A buy click sets them, and they are
    /// logged only when BuyTransactionVirtual succeeds. Accept, cancel and the not-enough path
    /// reset them to empty.
    /// </summary>
    private string _EventCategory = string.Empty;
    private string _EventAction = string.Empty;

    /// <summary>
    /// The virtual purchase awaiting confirmation, or null when no confirmation is pending.
    /// ShowGUIConfirm(true) and AcceptProductTransactionOnClick dereference it.
    /// </summary>
    private Market.TransactionVirtual currentTransaction;
    /// <summary>
    /// Records which video reward is owed. In onAdRewardedClosed pulse is checked before repair, so
    /// one close grants at most one reward.
    /// </summary>
    private bool _RewardPulse = false;
    private bool _RewardRepair = false;
    /// <summary>
    /// Container whose child count sets how far ScrollAreaOnPointerHold lets the button list
    /// scroll.
    /// </summary>
    private GameObject _storeButtons;

    private void Start()
    {
        // The coroutine runs in the background, so the loading popup stays up until prices arrive.
        StartCoroutine(ShowProductDetailsAsync());

        // Registration lets onAdRewardedClosed reach this screen after a video. OnDestroy removes
        // it.
        IxviRo.GetInstance().AddListener(this);
        noVideoAvailable.SetActive(false);
        _guiConfirmProduct.SetActive(false);
        PowerUpButton.SetActive(true);

        // reset store event values.
        _EventCategory = string.Empty;
        _EventAction = string.Empty;

        // GameObject.Find matches an active object by name. When the car selection scene is
        // present, the store tab is forced open and the power-up tab button is hidden.
        if (GameObject.Find("CarSelectionController"))
        {
            btn_storeOnClick();
            PowerUpButton.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        IxviRo.GetInstance().RemoveListener(this);
    }

    /// <summary>
    /// On activation, the remove-ads controls appear only while that product is unbought. The
    /// purchase-done popup is closed, and this screen's own money bar appears only when no
    /// UpdateLabelMoney exists elsewhere. The tab logic below runs on both activation and
    /// deactivation.
    /// </summary>
    public override void SetGuiActive(bool active)
    {
        if (active)
        {
            removeAdsButton.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
            removeAdsText.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
            confirm.SetActive(false);
            moneyBar.SetActive(FindObjectOfType<UpdateLabelMoney>() == null);
        }
        else
        {
        }
        base.SetGuiActive(active);

        PowerUpButton.SetActive(true);
        if (GameObject.Find("CarSelectionController"))
        {
            btn_storeOnClick();
            PowerUpButton.SetActive(false);
        }
    }

    private IEnumerator ShowProductDetailsAsync()
    {
        var billing = ZombieStore.instance.GetComponent<Market.StoreOpenIAB>();
        // Polls once a second, because querying prices before billing is initialized cannot return
        // them.
        while (!billing.initialized)
        {
            yield return new WaitForSeconds(1);
        }

        string[] pids = {
                                "cashPack1",
                                "cashPack2",
                                "cashPack3",
                                "cashPack4",
                                "cashPack5",
                                "cashPack6",
                                "repairKitCash",
                                "pulseCash"
                            };

        ZombieStore.instance.QueryProductPrices(pids, (products, prices) => {
            // An empty price list restarts the whole coroutine, which polls and queries again
            // while the loading popup stays visible. Any prices hide the popup.
            if (prices.Length == 0)
            {
                StartCoroutine(ShowProductDetailsAsync());
            }
            else
            {
                loadingpopup.SetActive(false);
            }

            // Products and prices are paired by index, so prices[i] belongs to products[i]. Ids
            // not matched below leave every label unchanged.
            for (int i = 0; i < products.Length; ++i)
            {
                if (products[i].Id == "cashPack1")
                {
                    btn_buy_pack1_text.text = prices[i];
                }
                else if (products[i].Id == "cashPack2")
                {
                    btn_buy_pack2_text.text = prices[i];
                }
                else if (products[i].Id == "cashPack3")
                {
                    btn_buy_pack3_text.text = prices[i];
                }
                else if (products[i].Id == "cashPack4")
                {
                    btn_buy_pack4_text.text = prices[i];
                }
                else if (products[i].Id == "cashPack5")
                {
                    btn_buy_pack5_text.text = prices[i];
                }
                else if (products[i].Id == "cashPack6")
                {
                    btn_buy_pack6_text.text = prices[i];
                }
                else if (products[i].Id == "repairKitCash")
                {
                    btn_buy_medKit.text = prices[i];
                }
                else if (products[i].Id == "pulseCash")
                {
                    btn_buy_pulse.text = prices[i];
                }
            }
        });
    }

    private void Update()
    {
        // Each Escape press closes only the topmost visible layer. The order is purchase-done,
        // not-enough, product confirmation, then no-video. Only when none of these is open does
        // the press leave the screen.
        if (inputActive && Input.GetKeyDown(KeyCode.Escape))
        {
            if (confirm.activeSelf)
            {
                AcceptConfirmOnClick();
            }
            else if (_guiNoEnought.activeSelf)
            {
                _guiNoEnought.SetActive(false);
            }
            else if (_guiConfirmProduct.activeSelf)
            {
                _guiConfirmProduct.SetActive(false);
            }
            else if (noVideoAvailable.activeSelf)
            {
                noVideoAvailable.SetActive(false);
            }
            else
            {
                btn_backOnClick();
            }
        }

        if (loadingpopup.activeSelf)
        {
            // Scaling by deltaTime turns the spin into 180 degrees per second about the z axis,
            // whatever the frame rate.
            loadingWeel.transform.Rotate(Vector3.back * 180 * Time.deltaTime);
        }
    }

    private void btn_moneyOnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.TestGiveMoney();
    }

    /// <summary>
    /// Each cash pack button follows one pattern: it starts a store purchase for its id.
    /// OnPurchaseSuccess runs only if the store reports success.
    /// </summary>
    private void btn_buy_pack1OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack1", OnPurchaseSuccess);
    }

    private void btn_buy_pack2OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack2", OnPurchaseSuccess);
    }

    private void btn_buy_pack3OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack3", OnPurchaseSuccess);
    }

    private void btn_buy_pack4OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack4", OnPurchaseSuccess);
    }

    private void btn_buy_pack5OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack5", OnPurchaseSuccess);
    }

    private void btn_buy_pack6OnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("cashPack6", OnPurchaseSuccess);
    }

    private void btn_repairVideoOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // With no ad ready, the no-video popup appears and no reward flag is set. Otherwise input
        // stays disabled until onAdRewardedClosed re-enables it.
        if (IxviRo.GetInstance().IsRewardedAdAvailableToShow())
        {
            inputActive = false;
            _RewardRepair = true;
            IxviRo.GetInstance().SetAdReward(VideoRewardRepair);
            IxviRo.GetInstance().ShowRewardedAd(string.Empty);
        }
        else
        {
            noVideoAvailable.SetActive(true);
        }
    }

    private void btn_repairMoneyOnClick()
    {
        AudioController.instance.PlayButtonSound();

        // A null transaction leaves the screen unchanged. Otherwise the transaction is kept and
        // the confirmation popup shows its price. BuyTransactionVirtual is called only when the
        // player accepts.
        Market.TransactionVirtual transaction = ZombieStore.instance.BuyZombieProduct("repairKit", 1, false);
        if (transaction != null)
        {
            currentTransaction = transaction;
            _EventCategory = "RepairMoney";
            _EventAction = "Store";
            ShowGUIConfirm(true);
        }
    }

    private void btn_repairCashOnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("repairKitCash", OnPurchaseSuccess);
    }

    private void btn_pulseVideoOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // Same flow as the repair video, but it marks the pulse reward and passes
        // VideoRewardPulse.
        if (IxviRo.GetInstance().IsRewardedAdAvailableToShow())
        {
            inputActive = false;
            _RewardPulse = true;
            IxviRo.GetInstance().SetAdReward(VideoRewardPulse);
            IxviRo.GetInstance().ShowRewardedAd(string.Empty);
        }
        else
        {
            noVideoAvailable.SetActive(true);
        }
    }

    private void btn_pulseMoneyOnClick()
    {
        AudioController.instance.PlayButtonSound();

        // Same flow as the repair kit, with its own analytics labels. The price shown comes from
        // the returned transaction.
        Market.TransactionVirtual transaction = ZombieStore.instance.BuyZombieProduct("pulse", 1, false);
        if (transaction != null)
        {
            currentTransaction = transaction;
            _EventCategory = "PulseMoney";
            _EventAction = "Store";
            ShowGUIConfirm(true);
        }
    }

    private void btn_pulseCashOnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("pulseCash", OnPurchaseSuccess);
    }

    private void btn_remove_adsOnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp("removeAds", OnPurchaseSuccess);
    }

    private void AcceptRewardFailedOnClick()
    {
        AudioController.instance.PlayButtonSound();
        noVideoAvailable.SetActive(false);
    }

    /// <summary>
    /// Tab buttons are layered by local z. The active tab's button moves to -0.5 and the other to
    /// 0.5, so the selected button sits in front.
    /// </summary>
    private void btn_powerupsOnClick()
    {
        PowerUps.SetActive(true);
        Vector3 newPosPower = PowerUpButton.transform.localPosition;
        newPosPower.z = -0.5f;
        PowerUpButton.transform.localPosition = newPosPower;

        Store.SetActive(false);
        Vector3 newPosStore = StoreButton.transform.localPosition;
        newPosStore.z = 0.5f;
        StoreButton.transform.localPosition = newPosStore;
    }

    private void btn_storeOnClick()
    {
        PowerUps.SetActive(false);
        Vector3 newPosPower = PowerUpButton.transform.localPosition;
        newPosPower.z = 0.5f;
        PowerUpButton.transform.localPosition = newPosPower;

        Store.SetActive(true);
        Vector3 newPosStore = StoreButton.transform.localPosition;
        newPosStore.z = -0.5f;
        StoreButton.transform.localPosition = newPosStore;

    }

    /// <summary>
    /// Closes only the purchase-done popup. The Escape handler also routes here.
    /// </summary>
    private void AcceptConfirmOnClick()
    {
        confirm.SetActive(false);
    }

    /// <summary>
    /// The event name embeds the product id, so buying cashPack1 logs "IAP_cashPack1_purchased".
    /// The remove-ads controls are re-read because this callback also serves the removeAds
    /// purchase.
    /// </summary>
    public void OnPurchaseSuccess(Market.ITransaction transaction)
    {
        IxviRo.GetInstance().SaveEvent("Store", "Store", "IAP_" + transaction.Product.Id + "_purchased", "Mode_2");

        confirm.SetActive(true);

        removeAdsButton.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
        removeAdsText.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
    }

    private void btn_backOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // When opened from car selection, the back navigation receives that controller's
        // HideGUIConfirm as an argument, and its AcceptYourMediocrityOnClick is called. Otherwise
        // checkTesla runs on any CarController before going back.
        CarSelectionController carSelectionController = FindObjectOfType<CarSelectionController>();
        if (carSelectionController)
        {
            GuiManager.instance.ChangeGUIBack(carSelectionController.HideGUIConfirm);
            carSelectionController.AcceptYourMediocrityOnClick();
        }
        else
        {
            CarController cc = FindObjectOfType<CarController>();
            if (cc)
            {
                cc.checkTesla();
            }
            GuiManager.instance.ChangeGUIBack();
        }
    }

    public void HideGUIConfirm()
    {
        ShowGUIConfirm(false);
    }

    /// <summary>
    /// Builds the confirmation text from the localized "lblConfirm" template. The "#" placeholder
    /// becomes the price, and "$" becomes an inline quad tag chosen by the product's currency.
    /// Hiding the popup also clears currentTransaction, so every close path drops the pending
    /// purchase.
    /// </summary>
    private void ShowGUIConfirm(bool value)
    {
        if (value)
        {
            string sText = IxviRo.GetInstance().GetLanguageValue("lblConfirm");

            _guiConfirmText.ResizeText();
            _guiConfirmText.SetFont();

            // Spanish formats with the "es" culture, and other languages use the configured
            // culture. "n0" adds group separators and no decimals, so 12500 shows as "12.500" in
            // Spanish.
            if (Configuration.Instance.currentLanguage == (int)Setting.LANGUAGE.SPANISH)
            {
                CultureInfo langCulture = CultureInfo.CreateSpecificCulture("es");
                sText = sText.Replace("#", currentTransaction.Price.ToString("n0", langCulture));
            }
            else
            {
                sText = sText.Replace("#", currentTransaction.Price.ToString("n0", Configuration.Instance.currentCulture));
            }
            

            // GiftBox products get a quad with different size, offset and proportions from every
            // other currency.
            if ((currentTransaction.Product as ZombieProduct).CurrencyId == "GiftBox")
            {
                sText = sText.Replace("$", "<quad material=1 size=100  x=-.15 y=-.17 width=0.68 height=1.0 />");
            }
            else
            {
                sText = sText.Replace("$", "<quad material=1 size=00  x=.66 y=1.4 width=.76 height=.45 />");
            }

            _guiConfirmText.text.text = sText;
            _guiConfirmProduct.SetActive(true);
        }
        else
        {
            currentTransaction = null;
            _guiConfirmProduct.SetActive(false);
        }
    }

    private void AcceptProductTransactionOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // Stock is compared with the price before buying. For example, a stock of 300 against a
        // price of 500 takes the not-enough branch.
        string currencyId = ZombieStore.instance.FindZombieProduct(currentTransaction.Product.Id).CurrencyId;
        if (ZombieStore.instance.FindCurrency(currencyId).Stock >= currentTransaction.Price)
        {
            // The analytics event is saved only when BuyTransactionVirtual returns true. The popup
            // closes whatever the result.
            if (ZombieStore.instance.BuyTransactionVirtual(currentTransaction))
            {
                IxviRo.GetInstance().SaveEvent(_EventCategory, _EventCategory, _EventAction, "Mode_2");
            }
            ShowGUIConfirm(false);
            _EventCategory = string.Empty;
            _EventAction = string.Empty;
        }
        else
        {
            // Only the popup is hidden here, and currentTransaction stays set.
            // AcceptNotEnoughOnClick later clears it through ShowGUIConfirm(false).
            _guiConfirmProduct.SetActive(false);
            _guiNoEnought.SetActive(true);
            _EventCategory = string.Empty;
            _EventAction = string.Empty;
        }
    }

    private void CancelProductTransactionOnClick()
    {
        AudioController.instance.PlayButtonSound();
        _EventCategory = string.Empty;
        _EventAction = string.Empty;
        // ShowGUIConfirm(false) also nulls the transaction, so the popup closes with nothing
        // pending.
        currentTransaction = null;
        ShowGUIConfirm(false);
    }

    /// <summary>
    /// Dismissing the not-enough message also releases the pending transaction and hides the
    /// confirmation.
    /// </summary>
    private void AcceptNotEnoughOnClick()
    {
        AudioController.instance.PlayButtonSound();
        _guiNoEnought.SetActive(false);
        ShowGUIConfirm(false);
    }

    private void ScrollAreaOnPointerHold(DragEventArgs pointerDrag)
    {
        // Ignores vertical drag steps of 1 unit or less, so small jitter does not move the list.
        if (Mathf.Abs(pointerDrag.deltaPosition.y) <= 1f)
            return;

        float offset_y = pointerDrag.deltaPosition.y;
        // A drag delta of 40 moves the list by 0.6 local units.
        offset_y = offset_y * 0.015f; // slow down the move.
        Vector3 localPos = _storeButtons.transform.localPosition + Vector3.up * offset_y;

        // control the move area for store buttons.
        localPos.y = Mathf.Clamp(localPos.y, 0, (_storeButtons.transform.childCount / 4 - 2) * 2.2f);
        _storeButtons.transform.localPosition = localPos;
    }

    #region Ads Events listener
    /// <summary>
    /// This screen takes no action when these ad-close events arrive.
    /// </summary>
    public void onAdLoadClosed()
    {

    }

    public void onAdWinClosed()
    {

    }

    public void onAdLoseClosed()
    {

    }

    public void onAdExitClosed()
    {

    }

    /// <summary>
    /// Runs after a rewarded video closes. It restores input and shows the purchase-done popup,
    /// then grants the amount from this component's own fields for whichever flag is set. Clearing
    /// the flag stops a later close from granting the same reward twice.
    /// </summary>
    public void onAdRewardedClosed()
    {
        inputActive = true;
        confirm.SetActive(true);

        int rewardValue = IxviRo.GetInstance().GetAdReward();
        Debug.Log("rewarded ad closed");
        confirm.SetActive(true);
        if (_RewardPulse)
        {
            ZombieStore.instance.Give("pulse", VideoRewardPulse);
            _RewardPulse = false;
            Debug.Log("Rewarded Ad: Pulse x " + VideoRewardPulse.ToString());
            IxviRo.GetInstance().SaveEvent("Store", "Powerups", "PulseVideo", "Mode_2");
        }
        else if (_RewardRepair)
        {
            ZombieStore.instance.Give("repairKit", VideoRewardRepair);
            _RewardRepair = false;
            Debug.Log("Rewarded Ad: repairKit x " + VideoRewardRepair.ToString());
            IxviRo.GetInstance().SaveEvent("Store", "Powerups", "RepairVideo", "Mode_2");
        }
    }

    #endregion Ads Events listener
}
