using System;
using System.Collections.Generic;
using UnityEngine;
using Market;

/// <summary>
/// The game's store: builds the catalogue (cars, weapons, their upgrades, power-ups, boosters and
/// the real-money packs), keeps what the player owns in PlayerPrefs, and runs virtual purchases
/// and Unity IAP purchases through the StoreIAP component on the same object.
/// </summary>
public class ZombieStore : Market.Store
{
    public static ZombieStore instance;

    const string SaveKey = "StoreInventory";

    const string CashId = "Cash";
    const string GiftBoxId = "GiftBox";

    // Each car and weapon costs its enum index times the step; the first of each is owned from
    // the start. The Xmas car and weapon are paid in gift boxes.
    const int CarPriceStep = 20000;
    const int WeaponPriceStep = 15000;
    const int XmasCarPrice = 50;
    const int XmasWeaponPrice = 30;

    // An upgrade costs its base price times the level it buys: 5000, 10000, ... for a car.
    const int CarUpgradePrice = 5000;
    const int WeaponUpgradePrice = 4000;
    const int UpgradeMaxLevel = 5;

    const int PulsePrice = 2000;
    const int RepairKitPrice = 3000;
    const int BoosterPrice = 2000;

    // Cash each gift box is exchanged for (the popup text at GuiMainMenu shows count x 250).
    const int CashPerGiftBox = 250;
    const int TestMoney = 100000;

    const string RemoveAdsId = "removeAds";

    public event Action<Currency> OnCashChanged;

    StoreIAP m_iap;
    Action<bool, UnityEngine.Purchasing.Product> m_inappCallback;

    protected override void Awake()
    {
        base.Awake();
        instance = this;

        CreateCatalogue();
        Load();
        InitializeIAP();
    }

    #region Catalogue

    void CreateCatalogue()
    {
        AddCurrency(new Currency(CashId, 0));
        AddCurrency(new Currency(GiftBoxId, 0));

        foreach (ePlayerCarType car in Enum.GetValues(typeof(ePlayerCarType)))
        {
            var owned = car == ePlayerCarType.CarF150;
            var product = new CarProduct(car, string.Empty, car.ToString(), string.Empty, owned ? 1 : 0, CarPriceStep * (int)car);

            if (car == ePlayerCarType.CarSleigh)
            {
                product.Price = XmasCarPrice;
                product.CurrencyId = GiftBoxId;
            }

            AddProduct(product);

            foreach (eCarUpgradeType upgrade in Enum.GetValues(typeof(eCarUpgradeType)))
                AddUpgrade(car.ToString() + upgrade.ToString(), CarUpgradePrice);
        }

        foreach (eWeaponType weapon in Enum.GetValues(typeof(eWeaponType)))
        {
            var owned = weapon == eWeaponType.Machinegun;
            var product = new WeaponProduct(weapon, string.Empty, weapon.ToString(), string.Empty, owned ? 1 : 0, WeaponPriceStep * (int)weapon);

            if (weapon == eWeaponType.SnowCannon)
            {
                product.Price = XmasWeaponPrice;
                product.CurrencyId = GiftBoxId;
            }

            AddProduct(product);

            foreach (eWeaponUpgradeType upgrade in Enum.GetValues(typeof(eWeaponUpgradeType)))
                AddUpgrade(weapon.ToString() + upgrade.ToString(), WeaponUpgradePrice);
        }

        AddProduct(new ZombieProduct("pulse", string.Empty, "pulse", string.Empty, 0, PulsePrice));
        AddProduct(new ZombieProduct("repairKit", string.Empty, "repairKit", string.Empty, 0, RepairKitPrice));
        AddProduct(new ZombieProduct("healthBooster", string.Empty, "healthBooster", string.Empty, 0, BoosterPrice));
        AddProduct(new ZombieProduct("ammoBooster", string.Empty, "ammoBooster", string.Empty, 0, BoosterPrice));

        // Real-money products: the id is also the IAP id.
        AddProduct(new ZombieProduct(RemoveAdsId, RemoveAdsId, RemoveAdsId, string.Empty, 0, 0));

        // A pushed offer gives what the cash pack of the same number gives (its card shows that
        // pack's label). The amounts are those the lblCashPack labels and Common's offer values show.
        int[] cashPacks = { 120000, 200000, 375000, 850000, 2000000, 4750000 };
        for (int i = 0; i < cashPacks.Length; i++)
        {
            AddPack("cashPack" + (i + 1), Item(CashId, cashPacks[i]));
            AddPack("offer" + (i + 1), Item(CashId, cashPacks[i]));
        }

        AddPack("starterPack1", Item(CashId, 25000), Item("repairKit", 5), Item("pulse", 5));
        AddPack("starterPack2", Item(CashId, 75000), Item("repairKit", 15), Item("pulse", 15));
        AddPack("bundlePack", Item(CashId, 150000), Item("repairKit", 25), Item("pulse", 25));
    }

    void AddUpgrade(string id, int price)
    {
        AddProduct(new Upgrade(id, string.Empty, id, string.Empty, 0, price, UpgradeMaxLevel));
    }

    void AddPack(string id, params ProductPack.Item[] items)
    {
        AddProduct(new ProductPack(id, id, id, string.Empty, 0, items));
    }

    static ProductPack.Item Item(string id, float quantity)
    {
        return new ProductPack.Item(id, quantity);
    }

    #endregion

    #region Lookups and save

    /// <summary>
    /// Null when the id is unknown or names a product that is not a ZombieProduct (a pack).
    /// </summary>
    public ZombieProduct FindZombieProduct(string id)
    {
        return FindProduct(id) as ZombieProduct;
    }

    /// <summary>
    /// Writes every product quantity and currency stock to PlayerPrefs (StoreInventorySerializer
    /// bytes as base64).
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString(SaveKey, Convert.ToBase64String(SerializeInventory()));
        PlayerPrefs.Save();
    }

    void Load()
    {
        if (PlayerPrefs.HasKey(SaveKey))
            DeserializeInventory(Convert.FromBase64String(PlayerPrefs.GetString(SaveKey)));
    }

    #endregion

    #region Give and Take

    /// <summary>
    /// The id names a product or, failing that, a currency. False when it names neither.
    /// </summary>
    public bool Give(string id, float quantity)
    {
        var product = FindProduct(id);
        if (product != null)
            return Give(product, quantity);

        var currency = FindCurrency(id);
        if (currency != null)
            return Give(currency, quantity);

        return false;
    }

    public override bool Give(Currency currency, float amount)
    {
        var result = base.Give(currency, amount);
        CurrencyChanged(currency);
        return result;
    }

    public override bool Take(Currency currency, float amount)
    {
        var result = base.Take(currency, amount);
        if (result)
            CurrencyChanged(currency);
        return result;
    }

    /// <summary>
    /// Raised for every currency; listeners pick the one they show.
    /// </summary>
    void CurrencyChanged(Currency currency)
    {
        if (OnCashChanged != null)
            OnCashChanged(currency);
    }

    /// <summary>
    /// Turns every gift box into CashPerGiftBox cash and saves.
    /// </summary>
    public void ExchangeBoxes()
    {
        var boxes = FindCurrency(GiftBoxId);
        var count = boxes.Stock;

        if (Take(boxes, count))
            Give(FindCurrency(CashId), count * CashPerGiftBox);

        Save();
    }

    /// <summary>
    /// Debug button of the store screen: gives TestMoney cash and saves.
    /// </summary>
    public void TestGiveMoney()
    {
        Give(FindCurrency(CashId), TestMoney);
        Save();
    }

    #endregion

    #region Virtual purchases

    /// <summary>
    /// Prepares a purchase of quantity units at the product's current Price in its currency;
    /// nothing is charged until the transaction runs. Null when buyOnce is set and the product is
    /// already owned.
    /// </summary>
    public TransactionVirtual BuyZombieProduct(string id, int quantity, bool buyOnce = false)
    {
        var product = FindZombieProduct(id);

        if (buyOnce && product.IsBought())
            return null;

        return new TransactionVirtual(product.Price, quantity, product, FindCurrency(product.CurrencyId), buyOnce);
    }

    public TransactionVirtual BuyWeaponUpgrade(eWeaponType weapon, eWeaponUpgradeType upgrade)
    {
        return BuyUpgrade(weapon.ToString() + upgrade.ToString());
    }

    public TransactionVirtual BuyCarUpgrade(ePlayerCarType car, eCarUpgradeType upgrade)
    {
        return BuyUpgrade(car.ToString() + upgrade.ToString());
    }

    /// <summary>
    /// Prepares the purchase of the next level, priced at the base price times that level. Null
    /// once the upgrade is at MaxLevel.
    /// </summary>
    TransactionVirtual BuyUpgrade(string id)
    {
        var upgrade = FindProduct(id) as Upgrade;
        var level = Mathf.RoundToInt(upgrade.Quantity);

        if (level >= upgrade.MaxLevel)
            return null;

        return new TransactionVirtual(upgrade.Price * (level + 1), 1, upgrade, FindCurrency(upgrade.CurrencyId), false);
    }

    /// <summary>
    /// Runs the transaction and saves when it succeeds.
    /// </summary>
    public bool BuyTransactionVirtual(TransactionVirtual transaction)
    {
        var success = false;
        TransactionHandler onSuccess = delegate (ITransaction t) { success = true; };

        transaction.Success += onSuccess;
        transaction.Excecute();
        transaction.Success -= onSuccess;

        if (success)
            Save();

        return success;
    }

    public void Buy(TransactionVirtual transaction)
    {
        BuyTransactionVirtual(transaction);
    }

    #endregion

    #region Real-money purchases (Unity IAP)

    /// <summary>
    /// Registers every product with an IAP id with the StoreIAP component on this object, adding
    /// the component if the object has none.
    /// </summary>
    void InitializeIAP()
    {
        m_iap = GetComponent<StoreIAP>();
        if (m_iap == null)
            m_iap = gameObject.AddComponent<StoreIAP>();

        m_iap.onProcessPurchaseCallback = ProcessPurchase;
        m_iap.onPurchaseFailedCallback = PurchaseFailed;

        var settings = new List<StoreIAP.ProductSetting>();
        foreach (var product in Products)
        {
            if (product.IsIAP())
                settings.Add(new StoreIAP.ProductSetting { id = product.IdIAP });
        }

        m_iap.Initialize(settings.ToArray());
    }

    /// <summary>
    /// Starts a real-money purchase. The callback gets true and the product once the purchase is
    /// processed (its contents already given and saved), or false if it fails. Before the IAP
    /// store is initialised it gets false at once.
    /// </summary>
    public void BuyInapp(string id, Action<bool, UnityEngine.Purchasing.Product> callback)
    {
        if (!m_iap.IsInitialized())
        {
            callback(false, null);
            return;
        }

        m_inappCallback = callback;
        m_iap.BuyProductID(id);
    }

    /// <summary>
    /// Gives the callback the IAP products among ids that can be bought, with their store prices.
    /// Empty while the IAP store is not initialised.
    /// </summary>
    public void QueryProductPrices(string[] ids, Action<UnityEngine.Purchasing.Product[]> callback)
    {
        var result = new List<UnityEngine.Purchasing.Product>();

        if (m_iap.IsInitialized())
        {
            foreach (var product in m_iap.products)
            {
                if (product.availableToPurchase && Array.IndexOf(ids, product.definition.id) >= 0)
                    result.Add(product);
            }
        }

        callback(result.ToArray());
    }

    UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        var purchased = args.purchasedProduct;

        GiveInapp(purchased.definition.id);
        Save();

        var callback = m_inappCallback;
        m_inappCallback = null;
        if (callback != null)
            callback(true, purchased);

        return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
    }

    void PurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        var callback = m_inappCallback;
        m_inappCallback = null;
        if (callback != null)
            callback(false, product);
    }

    /// <summary>
    /// Gives the store product sold under the IAP id and, for a pack, each of its items (a product
    /// id first, else a currency id). Remove-ads also turns the ads off.
    /// </summary>
    void GiveInapp(string iapId)
    {
        Product bought = null;
        foreach (var product in Products)
        {
            if (product.IdIAP == iapId)
                bought = product;
        }

        if (bought == null)
            return;

        Give(bought, 1);

        var pack = bought as ProductPack;
        if (pack != null)
        {
            foreach (var item in pack.Items)
                Give(item.item, item.quantity);
        }

        if (bought.Id == RemoveAdsId)
        {
            // Configuration reads this flag at start to keep the ads off.
            PlayerPrefs.SetFloat("RemoveAdsPurchased", 1f);
            IxviRo.GetInstance().OnPurchaseCompleted();
        }
    }

    #endregion
}
