/*
 * Tests the rate screens reached at the end of a run. Holding a star sets the rating, and only
 * ratings that reach GoToGoogle lead to a logged rate call. The way out depends on the game mode:
 * a mission goes on to the next mission's brief, and an endless run goes back to the power-up
 * selection. Open shows the simple screen directly by setting the mode and asking GuiManager for
 * it.
 */
using UnityEngine;
using Xunit;

public class RateTests
{
    /// <summary>
    /// Looks only at direct children and uses activeSelf, so a parent's state does not count.
    /// </summary>
    static bool Shown(GUIType screen, string name) { return MainMenu.Screen(screen).transform.Find(name).gameObject.activeSelf; }

    /// <summary>A finger held a moment on the star.</summary>
    static void Hold(string star)
    {
        // A hold rather than a tap is what selects a rating star.
        MainMenu.Hold(MainMenu.Button(MainMenu.Screen(GUIType.Rate).gameObject, star), 1);
    }

    /// <summary>The screen as the end of a run opens it; the rate stand-in never asks for the simple one.</summary>
    static void Open(GUIType screen, int mode)
    {
        // The mode is set before the screen opens, since each screen's exit follows the mode. The
        // steps let the change finish.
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
            Run.Mission(1);
            // Runs until the mission is won, with 1500 as the bound. The extra steps let the end
            // screens come up before the popups are accepted.
            Engine.RunUntil(() => Game.instance.gameState == eGameState.Win, 1500);
            Engine.Step(60);
            MainMenu.AcceptPopups();
            MainMenu.Tap(GUIType.MissionDebrief, "Next");
            Assert.True(MainMenu.Shown(GUIType.Rate));
            // The Rate button stays hidden until a star is held.
            Assert.False(Shown(GUIType.Rate, "Rate"));

            Hold("star3");
            // After holding star3, Star2 shows, Star3 stays hidden and Rate appears.
            Assert.True(Shown(GUIType.Rate, "Star2") && !Shown(GUIType.Rate, "Star3") && Shown(GUIType.Rate, "Rate"));
            MainMenu.Tap(GUIType.Rate, "Rate");
            // Three stars get only the thanks, with no GoToGoogle.
            Assert.True(Shown(GUIType.Rate, "Thanks") && !Shown(GUIType.Rate, "GoToGoogle"));

            Hold("star4");
            MainMenu.Tap(GUIType.Rate, "Rate");
            // Four stars offer GoToGoogle. RateNow logs the rate call with the store page, turns
            // IsRateAvailable to 0 and goes on to mission 2's brief.
            Assert.True(Shown(GUIType.Rate, "GoToGoogle"));
            MainMenu.Tap(GUIType.Rate, "RateNow");
            Assert.Contains("IxviRo.Rate: https://play.google.com/store/apps/details?id=com.solvedex.zombiedrive", Engine.log);
            Assert.Equal(0, IxviRo.GetInstance().IsRateAvailable());
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);
        }
    }

    [Fact]
    public void ALowScoreAfterAnEndlessRunThanksAndExitGoesBackToThePowerUps()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            Run.Wreck();
            MainMenu.AcceptPopups();
            MainMenu.Tap(GUIType.EndGame, "btn_restart");
            Hold("star2");
            MainMenu.Tap(GUIType.Rate, "Rate");
            Assert.True(Shown(GUIType.Rate, "Thanks"));
            // Two stars thank the player without logging any rate call.
            Assert.DoesNotContain(Engine.log, l => l.StartsWith("IxviRo.Rate"));

            // After an endless run, Exit leads to the power-up selection with the game back in the
            // MainMenu state.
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
            // In mode 1, RateNow on the simple screen logs its rate call and moves from level 3 to
            // level 4's brief.
            Open(GUIType.RateSimple, 1);
            MainMenu.Tap(GUIType.RateSimple, "RateNow");
            Assert.Contains("IxviRo.Rate: https://play.google.com/store/apps/details?id=com.quaroteclimited.zombiedrive", Engine.log);
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(4, Game.instance.currentLevel);

            // In mode 2, Exit goes to the power-up selection instead.
            Open(GUIType.RateSimple, 2);
            MainMenu.Tap(GUIType.RateSimple, "Exit");
            Assert.True(MainMenu.Shown(GUIType.PowerUpSelection));
        }
    }
}
