using System;
using Market;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    static void BackToMenu()
    {
        Game.instance.SetGameState(eGameState.MainMenu);
        Engine.Step(30);
    }

    static GUIPopup Popup { get { return GameObject.Find("GuiManager").transform.Find("Overlays/Popup").GetComponent<GUIPopup>(); } }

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

            BackToMenu();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(MainMenu.Shown(GUIType.Options));

            BackToMenu();
            MainMenu.Tap(GUIType.MainMenu, "btn_tutorial2");
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Equal(PrefabsList.instance.GetSpawnerCount() - 2, Game.instance.currentLevel);

            BackToMenu();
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
            Assert.Equal(2, Engine.log.FindAll(l => l == "Not Connected to Google Play").Count);

            MainMenu.Tap(GUIType.MainMenu, "btn_rate");
            Assert.Equal(0, IxviRo.GetInstance().IsRateAvailable());
            MainMenu.Tap(GUIType.MainMenu, "btn_share");
            Assert.Contains(Engine.log, l => l.StartsWith("IxviRo.Share: Zombie Squad | I'm smashing zombies"));

            TextMesh category = MainMenu.Screen(GUIType.MainMenu).transform.Find("UserCategory").GetComponent<TextMesh>();
            Assert.Equal("uncategorized", category.text);
            MainMenu.Tap(GUIType.MainMenu, "btn_usr");
            Assert.Equal("noSpender", category.text);
            Assert.Equal((int)ePlayerStatType.noSpender, PlayerPrefs.GetInt("PlayerStatType"));
            for (int i = 0; i < 4; i++) MainMenu.Tap(GUIType.MainMenu, "btn_usr");
            Assert.Equal("uncategorized", category.text);

            Input.SetKey(KeyCode.Escape, false, true);
            Engine.Step();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Do you really want to quit?", PopupText);
            Popup.AcceptPopupButtonOnClick();
            Assert.Contains("Application.Quit", Engine.log);
        }
    }

    static void ReopenMenu()
    {
        MainMenu.Screen(GUIType.MainMenu).SetGuiActive(false);
        MainMenu.Screen(GUIType.MainMenu).SetGuiActive(true);
    }

    [Fact]
    public void TheDailyGiftComesOnceADayAfterTheFirstMission()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ReopenMenu();
            Assert.False(Popup.activeInHierarchy);

            // The first mission start allows the gift; the first check only starts the clock.
            PlayerPrefs.SetInt("CanShowDailyGift", 1);
            Game.instance.CheckForDailyGift();
            ReopenMenu();
            Assert.False(Popup.activeInHierarchy);

            PlayerPrefs.SetString("giftDayTime", DateTime.Now.AddHours(-23).ToBinary().ToString());
            ReopenMenu();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Daily gift!", PopupText);
            Assert.Equal(2f, Store.Current.FindProduct("repairKit").Quantity);
            Assert.Equal(5f, Store.Current.FindProduct("pulse").Quantity);
            Assert.Equal(2, PlayerPrefs.GetInt("ConsecutiveDays"));
            Assert.StartsWith("Your daily gift is waiting!", NotificationsAdapter.GetInstance().Scheduled["DailyGift"].Text);
        }
    }

    [Fact]
    public void UnusedGiftBoxesAreExchangedForCash()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("GiftBox", 3);
            ReopenMenu();

            Assert.Equal("You have 3 unused gift boxes.\nThey will be exchanged for 750 cash.", PopupText);
            Popup.AcceptPopupButtonOnClick();
            Assert.Equal(750f, Store.Current.FindCurrency("Cash").Stock);
            Assert.Equal(0f, Store.Current.FindCurrency("GiftBox").Stock);
        }
    }

    [Fact]
    public void APushShowsTheStarterPackOnceThePlayerHasPlayedEnough()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("SPGameOverCount", 7);
            MainMenu.Start();

            GameObject starter = GameObject.Find("GuiManager/Overlays/StarterPack");
            Assert.NotNull(starter);
            Assert.True(starter.transform.Find("Pack0").gameObject.activeSelf);
            Assert.False(starter.transform.Find("Pack2").gameObject.activeSelf);
            Assert.Equal("StarterPack1", PlayerPrefs.GetString("LastPushId"));
            Assert.True(NotificationsAdapter.GetInstance().Scheduled.ContainsKey("StarterPack"));

            starter.SendMessage("btn_buyOnClick");
            Engine.Step(30);
            Assert.False(starter.activeSelf);
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
        }
    }
}
