/*
 * Drives the main menu with taps and back presses on a fresh GameWorld and checks where each
 * button leads and how the service buttons respond. It also covers the daily gift on a first and a
 * later start, the exchange of unused gift boxes, and the starter pack push. Screens are found and
 * tapped through MainMenu. Popups are read through the shared Overlays/Popup object under
 * GuiManager. Each test starts the menu first, so the screens and the store are loaded before
 * anything is tapped or given.
 */
using System;
using Market;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>The options, then Resume, which goes back to the main menu and shows it anew.</summary>
    static void ReopenMenu()
    {
        // Used after a change to the store, so the menu's checks run again on showing; the gift
        // box test relies on this to raise its popup.
        MainMenu.Tap(GUIType.MainMenu, "btn_options");
        MainMenu.Tap(GUIType.Options, "Resume");
    }

    /// <summary>
    /// Looked up on each read, so it is the same overlay object that MainMenu.AcceptPopups taps
    /// through.
    /// </summary>
    static GameObject Popup { get { return GameObject.Find("GuiManager").transform.Find("Overlays/Popup").gameObject; } }

    static string PopupText { get { return Popup.transform.Find("textMesh").GetComponent<TextMesh>().text; } }

    [Fact]
    public void TheMenuButtonsOpenTheirScreensAndScenes()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Assert.True(MainMenu.Shown(GUIType.MainMenu));

            MainMenu.Tap(GUIType.MainMenu, "btn_store");
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
            Assert.False(MainMenu.Shown(GUIType.MainMenu));
            MainMenu.Tap(GUIType.InAppStore, "btn_back");

            // The starter pack button opens the store on its offers.
            MainMenu.Tap(GUIType.MainMenu, "btn_starter1");
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
            Assert.True(MainMenu.Screen(GUIType.InAppStore).transform.Find("Items/Offers").gameObject.activeSelf);

            MainMenu.Tap(GUIType.InAppStore, "btn_back");
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(MainMenu.Shown(GUIType.Options));

            MainMenu.Tap(GUIType.Options, "Resume");
            MainMenu.Tap(GUIType.MainMenu, "btn_tutorial2");
            Assert.True(MainMenu.Shown(GUIType.HUD));
            // The second tutorial plays the level two below the spawner count, so with 10 spawners
            // currentLevel would be 8.
            Assert.Equal(PrefabsList.instance.GetSpawnerCount() - 2, Game.instance.currentLevel);

            // Pause and then Menu lead back to the main menu, from where Play loads the car
            // selection scene.
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Tap(GUIType.Options, "Menu");
            MainMenu.Tap(GUIType.MainMenu, "btn_play");
            Assert.Equal("SceneCarSelection", Application.loadedLevelName);
        }
    }

    [Fact]
    public void TheServiceButtonsGoThroughTheStandIns()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_achievements");
            MainMenu.Tap(GUIType.MainMenu, "btn_leaderboard");
            // The achievements and leaderboard buttons each log the same not-connected line once,
            // so two such lines are expected.
            Assert.Equal(2, Engine.log.FindAll(l => l == "Not Connected to Google Play").Count);

            MainMenu.Tap(GUIType.MainMenu, "btn_rate");
            Assert.Equal(0, IxviRo.GetInstance().IsRateAvailable());
            MainMenu.Tap(GUIType.MainMenu, "btn_share");
            Assert.Contains(Engine.log, l => l.StartsWith("IxviRo.Share: Zombie Squad | I'm smashing zombies"));

            TextMesh category = MainMenu.Screen(GUIType.MainMenu).transform.Find("UserCategory").GetComponent<TextMesh>();
            Assert.Equal("uncategorized", category.text);
            // btn_usr steps the player category. One tap from uncategorized gives noSpender and
            // stores its enum value under PlayerStatType. Four more taps bring it back to
            // uncategorized, so the cycle has five places.
            MainMenu.Tap(GUIType.MainMenu, "btn_usr");
            Assert.Equal("noSpender", category.text);
            Assert.Equal((int)ePlayerStatType.noSpender, PlayerPrefs.GetInt("PlayerStatType"));
            for (int i = 0; i < 4; i++) MainMenu.Tap(GUIType.MainMenu, "btn_usr");
            Assert.Equal("uncategorized", category.text);

            // The back key on the main menu asks before quitting; accepting logs the quit call.
            MainMenu.Back();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Do you really want to quit?", PopupText);
            MainMenu.Tap(MainMenu.Button(Popup, "AcceptPopupButton"));
            Assert.Contains("Application.Quit", Engine.log);
        }
    }

    [Fact]
    public void ADayAfterAFirstRunARestartShowsTheDailyGiftAndGivesIt()
    {
        using (var world = new GameWorld())
        {
            MainMenu.Start();
            Run.Mission(1);
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Tap(GUIType.Options, "Menu");
            // Back on the menu after the first run: the first gift.
            Assert.Equal("Daily gift!", PopupText);
            // AcceptPopups taps until the popup closes, which takes the gift; after it repairKit
            // stands at 2.
            MainMenu.AcceptPopups();
            Assert.Equal(2f, Store.Current.FindProduct("repairKit").Quantity);
            ReopenMenu();
            Assert.False(Popup.activeInHierarchy);

            // A day later.
            float cash = Store.Current.FindCurrency("Cash").Stock;
            // giftDayTime holds DateTime.ToBinary as text. Setting it 23 hours back before
            // world.Restart makes the next start find a gift due.
            PlayerPrefs.SetString("giftDayTime", DateTime.Now.AddHours(-23).ToBinary().ToString());
            world.Restart();
            MainMenu.Start();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Daily gift!", PopupText);
            // The gift adds 5000 cash and raises repairKit from 2 to 5 and pulse to 12.
            // ConsecutiveDays reads 3 after it.
            Assert.Equal("5000", Popup.transform.Find("_moneyTextMesh").GetComponent<TextMesh>().text);
            Assert.Equal(5f, Store.Current.FindProduct("repairKit").Quantity);
            Assert.Equal(12f, Store.Current.FindProduct("pulse").Quantity);
            Assert.Equal(cash + 5000f, Store.Current.FindCurrency("Cash").Stock);
            Assert.Equal(3, PlayerPrefs.GetInt("ConsecutiveDays"));
            // Giving the gift also schedules the next reminder under the DailyGift key.
            Assert.StartsWith("Your daily gift is waiting!", NotificationsAdapter.GetInstance().Scheduled["DailyGift"].Text);

            // The first tap turns to the list of days, the second closes.
            MainMenu.Tap(MainMenu.Button(Popup, "AcceptPopupButton"));
            Assert.True(Popup.activeInHierarchy && Popup.transform.Find("GiftList").gameObject.activeSelf);
            string[] gifts = new string[5];
            for (int i = 0; i < 5; i++) gifts[i] = Popup.transform.Find("Gift" + i).GetComponent<SpriteRenderer>().sprite.name;
            Assert.Equal(new[] { "Sprite0", "Sprite1", "Sprite2", "Sprite2", "Sprite2" }, gifts);
            Assert.Equal("2", Popup.transform.Find("Day1").GetComponent<TextMesh>().text);
            MainMenu.Tap(MainMenu.Button(Popup, "AcceptPopupButton"));
            Assert.False(Popup.activeInHierarchy);
        }
    }

    [Fact]
    public void UnusedGiftBoxesAreExchangedForCashAndEscapeAcceptsAPopupWithoutCancel()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Giving 3 gift boxes and reopening the menu raises the exchange popup; 750 cash for 3
            // boxes is 250 a box.
            ZombieStore.instance.Give("GiftBox", 3);
            ReopenMenu();

            Assert.Equal("You have 3 unused gift boxes.\nThey will be exchanged for 750 cash.", PopupText);
            Assert.False(Popup.transform.Find("CancelPopupButton").gameObject.activeSelf);
            // With no cancel button shown, Back accepts the popup. The boxes are exchanged, so
            // GiftBox drops to 0 and Cash rises from 0 to 750.
            MainMenu.Back();
            Assert.False(Popup.activeInHierarchy);
            Assert.Equal(750f, Store.Current.FindCurrency("Cash").Stock);
            Assert.Equal(0f, Store.Current.FindCurrency("GiftBox").Stock);
        }
    }

    [Fact]
    public void APushShowsTheStarterPackOnceThePlayerHasPlayedEnough()
    {
        using (new GameWorld())
        {
            // The game-over count is stored before the start, so the menu's starter pack check
            // already sees it on the first showing.
            PlayerPrefs.SetInt("SPGameOverCount", 7);
            MainMenu.Start();

            GameObject starter = GameObject.Find("GuiManager/Overlays/StarterPack");
            Assert.NotNull(starter);
            Assert.True(starter.transform.Find("Pack0").gameObject.activeSelf);
            Assert.False(starter.transform.Find("Pack2").gameObject.activeSelf);
            // The push shown is recorded under LastPushId, and a StarterPack notification is
            // scheduled.
            Assert.Equal("StarterPack1", PlayerPrefs.GetString("LastPushId"));
            Assert.True(NotificationsAdapter.GetInstance().Scheduled.ContainsKey("StarterPack"));

            // Buy closes the overlay and opens the store.
            MainMenu.Tap(MainMenu.Button(starter, "btn_buy"));
            Assert.False(starter.activeSelf);
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
        }
    }
}
