using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    [Fact]
    public void PricesComeFromTheIAPStoreAndAPackIsGivenOnlyOncePaid()
    {
        using (var world = new GameWorld())
        {
            UnityPurchasing.SetLocalizedPrice("cashPack1", "$0.99");
            UnityPurchasing.SetLocalizedPrice("bundlePack", "$9.99");
            // A save that says ads not removed (with no key, Configuration reads them as removed).
            PlayerPrefs.SetFloat("RemoveAdsPurchased", 0f);
            Store store = Store.Open();
            Assert.Equal("$0.99", store.Text("Pack1Price"));
            Assert.Equal("$9.99", store.Text("BundlePrice"));
            Assert.False(store.Find("Loading").activeSelf);
            store.Click("btn_storeOnClick");
            Transform reward = store.Find("VideoReward").transform.Find("Reward");
            Assert.Equal("Watch a video: 500", reward.GetComponent<TextMesh>().text);
            Assert.Equal(3000, reward.GetComponent<MeshRenderer>().material.renderQueue);

            store.Click("btn_buy_pack1OnClick");
            Assert.Equal(0, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.False(store.Find("Confirm").activeSelf);
            Assert.Contains("Purchase Failed: 'cashPack1'", Engine.log);

            UnityPurchasing.PaymentsSucceed = true;
            store.Click("btn_buy_pack1OnClick");
            Assert.Equal(120000, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.Equal("120,000", BxNativeLanguage.Instance.GetLanguageValue("lblCashPack1"));
            Assert.True(store.Find("Confirm").activeSelf);
            store.Click("AcceptConfirmOnClick");

            store.Click("btn_starter1OnClick");
            Assert.True(ZombieStore.instance.FindProduct("starterPack1").IsBought());
            Assert.Equal(1, PlayerPrefs.GetInt("starterPack1Bought"));
            Assert.Equal("5", store.Text("Medkits"));
            Assert.Equal("5", store.Text("Pulses"));

            store.Click("btn_buy_bundleOnClick");
            Assert.Equal(1, PlayerPrefs.GetInt("bundleBought"));
            Assert.Equal(1, ZombieStore.instance.FindProduct("bundlePack").Quantity);
            Assert.Equal(120000 + 25000 + 150000, ZombieStore.instance.FindCurrency("Cash").Stock);

            Assert.True(IxviRo.GetInstance().IsAdsEnabled());
            store.Click("btn_remove_adsOnClick");
            Assert.True(ZombieStore.instance.FindProduct("removeAds").IsBought());
            Assert.False(store.Find("RemoveAds").activeSelf);
            Assert.False(IxviRo.GetInstance().IsAdsEnabled());
        }
    }

    [Fact]
    public void RepairKitsAndPulsesAreBoughtWithCashAndTheRewardedVideoReportsNoVideo()
    {
        using (var world = new GameWorld())
        {
            Store store = Store.Open();
            ZombieStore.instance.Give("Cash", 20000);
            store.Click("btn_powerupsOnClick");

            store.Click("btn_repair5OnClick");
            Assert.StartsWith("Buy for 13,500 ", store.Text("ConfirmText"));
            store.Click("AcceptProductTransactionOnClick");
            Assert.Equal(5, ZombieStore.instance.FindProduct("repairKit").Quantity);
            Assert.Equal("5", store.Text("Medkits"));
            Assert.Equal(6500, ZombieStore.instance.FindCurrency("Cash").Stock);

            store.Click("btn_tesla10OnClick");
            store.Click("AcceptProductTransactionOnClick");
            Assert.True(store.Find("NotEnough").activeSelf);
            Assert.Equal(0, ZombieStore.instance.FindProduct("pulse").Quantity);
            Assert.Equal(6500, ZombieStore.instance.FindCurrency("Cash").Stock);
            store.Click("AcceptNotEnoughOnClick");

            Assert.False(store.Find("Rewarded").activeSelf);
            store.Click("btn_moneyVideoOnClick");
            Assert.True(store.Find("NoVideo").activeSelf);
            Assert.Equal(6500, ZombieStore.instance.FindCurrency("Cash").Stock);
        }
    }

    /// <summary>The InAppStore screen of SceneMainMenu, opened through GuiManager.</summary>
    class Store
    {
        GameObject root;

        public static Store Open()
        {
            var s = new Store();
            Engine.Build(() => MenuParts.Managers(() =>
            {
                Scenes.Add<NotificationSchedduler>(Scenes.Object("NotificationSchedduler"));
                Scenes.Add<PushesManager>(Scenes.Object("PushesManager"));
                GameObject root = s.root = Scenes.Object("InAppStore");
                Func<string, GameObject> o = name => Scenes.Object(name, root);
                Func<string, TextMesh> t = name => Scenes.Text(name, root, "");
                GameObject powerUps = o("PowerUps"), store = o("Store"), offers = o("Offers");
                GameObject video = o("VideoReward");
                video.AddComponent<SetRenderQueue>();
                Scenes.Label("Reward", video).text.text = "Watch a video: {0}";
                GuiStoreController screen = Scenes.Add<GuiStoreController>(root,
                    "loadingpopup", o("Loading"), "loadingWeel", o("Wheel"), "removeAdsButton", o("RemoveAds"), "removeAdsText", o("RemoveAdsText"),
                    "moneyBar", o("MoneyBar"), "confirm", o("Confirm"), "PowerUps", powerUps, "Store", store, "Offers", offers,
                    "PowerUpsAnchor", Scenes.Object("Anchor", powerUps), "StoreAnchor", Scenes.Object("Anchor", store), "OffersAnchor", Scenes.Object("Anchor", offers),
                    "PowerUpButton", o("PowerUpsTab"), "StoreButton", o("StoreTab"), "OffersButton", o("OffersTab"), "RewardedButton", o("Rewarded"),
                    "btn_buy_pack1_text", t("Pack1Price"), "btn_buy_pack2_text", t("Pack2Price"), "btn_buy_pack3_text", t("Pack3Price"),
                    "btn_buy_pack4_text", t("Pack4Price"), "btn_buy_pack5_text", t("Pack5Price"), "btn_buy_pack6_text", t("Pack6Price"),
                    "offerPriceText", t("OfferPrice"), "offerValueText", t("OfferValue"), "offerPriceTextBig", t("OfferPriceBig"), "offerValueTextBig", t("OfferValueBig"),
                    "btn_buy_starter1", t("Starter1Price"), "btn_buy_starter2", t("Starter2Price"), "bundlePriceText", t("BundlePrice"),
                    "storeProducts", Enumerable.Range(1, 6).Select(i => Scenes.Object("Pack" + i, store)).ToArray(), "videoReward", video,
                    "storeOffer", Scenes.Object("Offer", store), "starterPack1", Scenes.Object("Starter1", offers), "starterPack2", Scenes.Object("Starter2", offers),
                    "offersBundle", Scenes.Object("Bundle", offers), "offersOffer", Scenes.Object("Offer", offers),
                    "_btnLeft", o("Left"), "_btnRight", o("Right"), "noVideoAvailable", o("NoVideo"), "_guiStore", o("Items"),
                    "_guiConfirmProduct", o("ConfirmProduct"), "_guiNoEnought", o("NotEnough"), "_guiConfirmText", Scenes.Label("ConfirmText", root),
                    "medkits", t("Medkits"), "pulses", t("Pulses"), "Starter1Text", t("Starter1Time"), "Starter2Text", t("Starter2Time"));
                s.Find("NotEnough").SetActive(false);
                return screen;
            }));
            GuiManager.instance.ChangeGUI(GUIType.InAppStore);
            Engine.Step(10);
            return s;
        }

        public GameObject Find(string name)
        {
            return root.transform.Find(name).gameObject;
        }

        public string Text(string name)
        {
            return Find(name).GetComponent<TextMesh>().text;
        }

        /// <summary>A button of the screen, as the touch dispatcher calls it.</summary>
        public void Click(string handler)
        {
            root.SendMessage(handler);
            Engine.Step(10);
        }
    }
}
