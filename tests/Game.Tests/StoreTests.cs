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
            MainMenu.Start();
            GuiManager.instance.ChangeGUI(GUIType.InAppStore);
            Engine.Step(10);
            return new Store { root = MainMenu.Screen(GUIType.InAppStore).gameObject };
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
