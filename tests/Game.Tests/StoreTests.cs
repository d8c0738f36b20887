/*
 * Drives the in-app store screen with taps and swipes and checks the prices, cash, products, saved
 * flags and ad state after each step. Payments fail until a test sets
 * UnityPurchasing.PaymentsSucceed, so each paid item is tried unpaid first and then paid. The
 * nested Store class holds the screen's root object. Open starts the menus and opens the store,
 * Find and Text look up objects below the root, and Tap and Swipe feed touches and then step
 * frames before the next assertion reads anything.
 */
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
            // The IAP layer returns exactly these prices. The labels must show them unchanged, and
            // the Loading marker is hidden once the prices have arrived.
            UnityPurchasing.SetLocalizedPrice("cashPack1", "$0.99");
            UnityPurchasing.SetLocalizedPrice("bundlePack", "$9.99");
            Store store = Store.Open();
            Assert.Equal("$0.99", store.Text("Pack1Price"));
            Assert.Equal("$9.99", store.Text("BundlePrice"));
            Assert.False(store.Find("Loading").activeSelf);
            store.Tap("btn_store");
            Transform reward = store.Find("VideoReward").transform.Find("Reward");
            Assert.Equal("Watch a video: 500", reward.GetComponent<TextMesh>().text);
            Assert.Equal(3000, reward.GetComponent<MeshRenderer>().material.renderQueue);

            // PaymentsSucceed is not yet set, so this purchase fails: cash stays 0, no confirm
            // popup opens, and the failure is logged with the product id.
            store.Tap("btn_buy_pack1");
            Assert.Equal(0, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.False(store.Find("Confirm").activeSelf);
            Assert.Contains("Purchase Failed: 'cashPack1'", Engine.log);

            UnityPurchasing.PaymentsSucceed = true;
            store.Tap("btn_buy_pack1");
            // The paid pack1 adds 120,000 to zero cash, and the pack's label shows the same amount
            // with thousands separators.
            Assert.Equal(120000, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.Equal("120,000", BxNativeLanguage.Instance.GetLanguageValue("lblCashPack1"));
            Assert.True(store.Find("Confirm").activeSelf);
            store.Tap("AcceptConfirm");

            // The sixth pack lies past the screen's edge until the arrow scrolls it in.
            Assert.True(MainMenu.Point(store.Find("btn_buy_pack6")).x > Screen.width);
            // Right and then left must bring the first page back, so pack6 is off-screen again; a
            // second right scrolls it in so it can be tapped.
            store.Tap("btn_right");
            store.Tap("btn_left");
            Assert.True(MainMenu.Point(store.Find("btn_buy_pack6")).x > Screen.width);
            store.Tap("btn_right");
            store.Tap("btn_buy_pack6");
            // The 4,750,000 is added on top of pack1's 120,000, giving 4,870,000.
            Assert.Equal(120000 + 4750000, ZombieStore.instance.FindCurrency("Cash").Stock);
            store.Tap("AcceptConfirm");

            store.Tap("btn_Offers");
            store.Tap("btn_starter1");
            // The starter pack is marked bought both in the store and in PlayerPrefs, and its five
            // medkits and five pulses appear on the labels.
            Assert.True(ZombieStore.instance.FindProduct("starterPack1").IsBought());
            Assert.Equal(1, PlayerPrefs.GetInt("starterPack1Bought"));
            Assert.Equal("5", store.Text("Medkits"));
            Assert.Equal("5", store.Text("Pulses"));
            store.Tap("AcceptConfirm");

            store.Tap("btn_Offers");
            store.Tap("btn_buy_bundle");
            Assert.Equal(1, PlayerPrefs.GetInt("bundleBought"));
            Assert.Equal(1, ZombieStore.instance.FindProduct("bundlePack").Quantity);
            // The 25,000 matches the cash starterPack1 holds in TransactionTests, which leaves
            // 150,000 as the bundle's share.
            Assert.Equal(120000 + 4750000 + 25000 + 150000, ZombieStore.instance.FindCurrency("Cash").Stock);
        }
    }

    [Fact]
    public void ANewPlayerSeesAdsUntilRemoveAdsIsPaidAndTheyStayOffAfterARestart()
    {
        using (var world = new GameWorld())
        {
            Store store = Store.Open();
            // A new player starts with ads on and a banner shown. An unpaid tap on remove-ads
            // changes neither the ads nor the button.
            Assert.True(IxviRo.GetInstance().IsAdsEnabled());
            Assert.True(IxviRo.GetInstance().IsBannerShowing());
            store.Tap("btn_remove_ads");
            Assert.True(IxviRo.GetInstance().IsAdsEnabled());
            Assert.True(store.Find("btn_remove_ads").activeSelf);

            UnityPurchasing.PaymentsSucceed = true;
            // Once paid, removeAds is bought, its button is hidden and ads are off.
            store.Tap("btn_remove_ads");
            Assert.True(ZombieStore.instance.FindProduct("removeAds").IsBought());
            Assert.False(store.Find("btn_remove_ads").activeSelf);
            Assert.False(IxviRo.GetInstance().IsAdsEnabled());

            // After Restart and a fresh MainMenu.Start, the paid removal must still hold: ads off
            // and no banner.
            world.Restart();
            MainMenu.Start();
            Assert.False(IxviRo.GetInstance().IsAdsEnabled());
            Assert.False(IxviRo.GetInstance().IsBannerShowing());
        }
    }

    [Fact]
    public void RepairKitsAndPulsesAreBoughtWithCashOrRefusedAndNoVideoIsOffered()
    {
        using (var world = new GameWorld())
        {
            Store store = Store.Open();
            // Cash is given after the store opens. 20,000 covers five repair kits at 13,500 and
            // leaves 6,500.
            ZombieStore.instance.Give("Cash", 20000);
            store.Tap("btn_powerups");

            store.Tap("btn_repair5");
            Assert.StartsWith("Buy for 13,500 ", store.Text("ConfirmText"));
            store.Tap("AcceptProductTransaction");
            Assert.Equal(5, ZombieStore.instance.FindProduct("repairKit").Quantity);
            Assert.Equal("5", store.Text("Medkits"));
            Assert.Equal(6500, ZombieStore.instance.FindCurrency("Cash").Stock);

            // 6,500 is not enough for ten pulses, so the NotEnough popup opens and neither the
            // pulse count nor the cash changes.
            store.Tap("btn_tesla10");
            store.Tap("AcceptProductTransaction");
            Assert.True(store.Find("NotEnough").activeSelf);
            Assert.Equal(0, ZombieStore.instance.FindProduct("pulse").Quantity);
            Assert.Equal(6500, ZombieStore.instance.FindCurrency("Cash").Stock);
            store.Tap("AcceptNotEnough");

            // Cancelling the confirm leaves pulses at 0. The store tab then offers no money video.
            store.Tap("btn_tesla1");
            store.Tap("CancelProductTransaction");
            Assert.Equal(0, ZombieStore.instance.FindProduct("pulse").Quantity);
            store.Tap("btn_store");
            Assert.False(store.Find("btn_moneyVideo").activeSelf);

            store.Tap("btn_back");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    /// <summary>
    /// For each tab that has a right arrow: after one page to the right, a zero-length swipe acts
    /// as a plain tap on the scroll area and must not move the shown item.
    /// </summary>
    [Theory]
    [InlineData("btn_store", "btn_buy_pack6")]
    [InlineData("btn_Offers", "btn_buy_bundle")]
    public void ATapOnTheScrollAreaLeavesThePageTheRightArrowShowed(string tab, string item)
    {
        using (new GameWorld())
        {
            Store store = Store.Open();
            store.Tap(tab);
            store.Tap("btn_right");
            Vector2 shown = MainMenu.Point(store.Find(item));
            store.Swipe(0f);
            Assert.Equal(shown, MainMenu.Point(store.Find(item)));
        }
    }

    [Fact]
    public void APowerUpsSwipeSnapsToThePageItReachedAndATapThereLeavesIt()
    {
        using (new GameWorld())
        {
            Store store = Store.Open();
            store.Tap("btn_powerups");
            Vector2 first = MainMenu.Point(store.Find("btn_repair1"));
            // A 160-pixel drag to the left moves the content left to whichever page it snaps to. A
            // following zero-length swipe must leave that page where it is.
            store.Swipe(-160f);
            Vector2 shown = MainMenu.Point(store.Find("btn_repair1"));
            Assert.True(shown.x < first.x);
            store.Swipe(0f);
            Assert.Equal(shown, MainMenu.Point(store.Find("btn_repair1")));
        }
    }

    /// <summary>The InAppStore screen of SceneMainMenu, opened by the main menu's store button.</summary>
    class Store
    {
        /// <summary>
        /// Set only by Open; Find, Text, Tap and Swipe all search below it.
        /// </summary>
        GameObject root;

        public static Store Open()
        {
            // Open runs MainMenu.Start first, so a test that opens the store does not call Start
            // itself.
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_store");
            return new Store { root = MainMenu.Screen(GUIType.InAppStore).gameObject };
        }

        public GameObject Find(string name)
        {
            return Scenes.Descendant(root, name);
        }

        public string Text(string name)
        {
            return Find(name).GetComponent<TextMesh>().text;
        }

        /// <summary>A finger on the button shown, then the store settles.</summary>
        public void Tap(string button)
        {
            MainMenu.Tap(MainMenu.Button(root, button));
        }

        /// <summary>A finger on the scroll area between the first two tabs, moved dx pixels and lifted, then the store settles.</summary>
        public void Swipe(float dx)
        {
            // The touch lands halfway between the powerups and store tab buttons, which is taken
            // as a point inside the scroll area.
            Vector2 at = (MainMenu.Point(Find("btn_powerups")) + MainMenu.Point(Find("btn_store"))) / 2f;
            MainMenu.Finger(at, TouchPhase.Began);
            // The Moved touch is set directly with its delta and one frame's deltaTime, so the
            // whole dx is seen in a single frame before the finger lifts.
            Input.SetTouches(new Touch { position = at, deltaPosition = new Vector2(dx, 0f), phase = TouchPhase.Moved, deltaTime = Engine.frameTime });
            Engine.Step();
            MainMenu.Finger(at, TouchPhase.Ended);
            // Thirty frames let a snap to a page finish before the caller reads positions.
            Engine.Step(30);
        }
    }
}
