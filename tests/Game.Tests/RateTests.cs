using UnityEngine;
using Xunit;

public class RateTests
{
    static bool Shown(GUIType screen, string name) { return MainMenu.Screen(screen).transform.Find(name).gameObject.activeSelf; }

    static void Hold(string star)
    {
        MainMenu.Screen(GUIType.Rate).SendMessage(star + "OnPointerHold");
    }

    static void Open(GUIType screen, int mode)
    {
        GuiManager.instance.SetGameMode(mode);
        GuiManager.instance.ChangeGUI(screen);
        Engine.Step(30);
    }

    [Fact]
    public void AfterAMissionTheRateScreenSendsGoodScoresToTheStoreAndGoesOnToTheNextMission()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Mission(1, false);
            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Game.instance.SetGameState(eGameState.Win);
            Engine.Step(60);
            MainMenu.Tap(GUIType.MissionDebrief, "Next");
            Assert.True(MainMenu.Shown(GUIType.Rate));
            Assert.False(Shown(GUIType.Rate, "RateButton"));

            Hold("star3");
            Assert.True(Shown(GUIType.Rate, "Star2") && !Shown(GUIType.Rate, "Star3") && Shown(GUIType.Rate, "RateButton"));
            MainMenu.Tap(GUIType.Rate, "Rate");
            Assert.True(Shown(GUIType.Rate, "Thanks") && !Shown(GUIType.Rate, "GoToGoogle"));

            Hold("star4");
            MainMenu.Tap(GUIType.Rate, "Rate");
            Assert.True(Shown(GUIType.Rate, "GoToGoogle"));
            MainMenu.Tap(GUIType.Rate, "RateNow");
            Assert.Contains("IxviRo.Rate: https://play.google.com/store/apps/details?id=com.solvedex.zombiedrive", Engine.log);
            Assert.Equal(0, IxviRo.GetInstance().IsRateAvailable());
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);
        }
    }

    [Fact]
    public void FeedbackThanksAndExitInTheEndlessRunGoesBackToThePowerUps()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Open(GUIType.Rate, 2);
            MainMenu.Tap(GUIType.Rate, "SendFeedback");
            Assert.Contains("IxviRo.SendFeedback", Engine.log);
            Assert.True(Shown(GUIType.Rate, "Thanks"));

            MainMenu.Tap(GUIType.Rate, "Exit");
            Assert.True(MainMenu.Shown(GUIType.PowerUpSelection));
            Assert.Equal(eGameState.MainMenu, Game.instance.gameState);
        }
    }

    [Fact]
    public void TheSimpleRateScreenRatesAndGoesOnByMode()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Game.instance.currentLevel = 3;
            Open(GUIType.RateSimple, 1);
            MainMenu.Tap(GUIType.RateSimple, "RateNow");
            Assert.Contains("IxviRo.Rate: https://play.google.com/store/apps/details?id=com.quaroteclimited.zombiedrive", Engine.log);
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(4, Game.instance.currentLevel);

            Open(GUIType.RateSimple, 2);
            MainMenu.Tap(GUIType.RateSimple, "Exit");
            Assert.True(MainMenu.Shown(GUIType.PowerUpSelection));
        }
    }
}
