using UnityEngine;

/// <summary>
/// Overlay that GuiManager shows for a normal IAP push: one cash pack ("cashPack1".."cashPack6")
/// with its contents and store price, bought right here through ZombieStore, which gives the
/// pack's cash when the purchase is processed.
/// </summary>
public class GuiOffer : GuiBehaviour
{
    [SerializeField]
    private TextMesh valueText;
    [SerializeField]
    private TextMesh priceText;

    private string _iapId;

    public void ShowPopup(string iapId)
    {
        _iapId = iapId;

        // The contents text has the pack id as key with the "lbl" prefix, as in the store:
        // "cashPack5" reads "lblCashPack5".
        valueText.text = BxNativeLanguage.Instance.GetLanguageValue("lbl" + char.ToUpperInvariant(iapId[0]) + iapId.Substring(1));

        // The price stays empty while the IAP store has none for this pack.
        priceText.text = string.Empty;
        ZombieStore.instance.QueryProductPrices(new string[] { iapId }, products =>
        {
            for (int i = 0; i < products.Length; i++)
            {
                if (products[i].definition.id == _iapId)
                {
                    priceText.text = products[i].metadata.localizedPriceString;
                }
            }
        });

        SetGuiActive(true);
        inputActive = true;
    }

    public void HidePopup()
    {
        SetGuiActive(false);
        inputActive = false;
        GuiManager.instance.OnPopupClosed();
    }

    private void Update()
    {
        // Escape closes the overlay without buying.
        if (inputActive && Input.GetKeyDown(KeyCode.Escape))
        {
            btn_closeOnClick();
        }
    }

    private void btn_buyOnClick()
    {
        AudioController.instance.PlayButtonSound();
        ZombieStore.instance.BuyInapp(_iapId, OnPurchaseResult);
    }

    private void btn_closeOnClick()
    {
        AudioController.instance.PlayButtonSound();
        HidePopup();
    }

    /// <summary>
    /// A failed purchase leaves the overlay open.
    /// </summary>
    private void OnPurchaseResult(bool success, UnityEngine.Purchasing.Product product)
    {
        if (!success)
        {
            return;
        }

        AnalyticsController.instance.SaveEvent("IAP", "Purchased", product.definition.id, 1);
        HidePopup();
    }
}
