/*
 * Checks the end screen's figures after an endless run and the totals a later start reads back,
 * then where each end-screen button leads in each game mode. Runs are laid with Run.Lay, started,
 * then ended with Run.Wreck. Figures that hang on how far the car rolls are derived from the
 * distance it reached, not fixed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests
{
    /// <summary>
    /// The labels sit under a Labels child of the end-game screen.
    /// </summary>
    static string Label(string name)
    {
        return MainMenu.Screen(GUIType.EndGame).transform.Find("Labels/" + name).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void TheEndScreenShowsTheRunsPointsAndMoneyAndTheNextStartReadsThem()
    {
        using (var world = new GameWorld())
        {
            MainMenu.Start();
            // Four zombies lie in the car's path at 100 to 250 m, with roadblocks at 400 m to end
            // the run.
            Run.Lay(1, new[] { 100f, 150f, 200f, 250f }.Select(z => Run.Zombie(0f, z)), Run.Roadblocks(400f));
            Run.Endless();
            Run.Wreck();

            // A point a meter and 100 a kill; a tenth of the points in money.
            System.Globalization.CultureInfo culture = Configuration.Instance.currentCulture;
            // The score is one point a meter plus 100 for each of the 4 kills. For example, 500 m
            // gives 900 points and 90 money.
            float meters = Run.Game.distance, score = meters + 400f;
            // The car's exact stopping point varies, so only a range is asserted.
            Assert.InRange(meters, 350f, 800f);
            // The distance is shown in kilometres to one place, and unlike the other labels it is
            // formatted without the configuration's culture.
            Assert.Equal((meters / 1000f).ToString("n1"), Label("InfoLabelDistance"));
            Assert.Equal(meters.ToString("n0", culture), Label("MoneyLabelDistance"));
            Assert.Equal("4", Label("InfoLabelKills"));
            Assert.Equal("400", Label("MoneyLabelKills"));
            Assert.Equal(score.ToString("n0", culture), Label("LabelScore"));
            Assert.Equal((score * 0.1f).ToString("n0", culture), Label("LabelMoney"));
            Assert.True(MainMenu.Screen(GUIType.EndGame).transform.Find("btn_restart").gameObject.activeSelf);

            MainMenu.AcceptPopups();   // the first daily gift
            MainMenu.Tap(GUIType.EndGame, "btn_achievements");
            Assert.Contains("Not Connected to Google Play", Engine.log);
            Assert.True(MainMenu.Shown(GUIType.EndGame));

            // Paid and counted once, whether or not the player restarts from here.
            MainMenu.Tap(GUIType.EndGame, "btn_restart");
            world.Restart();
            MainMenu.Start();
            // After the restart, the best and total figures and the cash each hold this single
            // run's values, so restarting from the end screen paid and counted the run only once.
            Assert.Equal(score, Configuration.Instance.GetHighScore(), 0);
            Assert.Equal((int)meters, Configuration.Instance.GetTotalMeters());
            Assert.Equal((int)meters, Configuration.Instance.GetMaxMeters());
            Assert.Equal(4, Configuration.Instance.GetTotalKills());
            Assert.Equal(4, Configuration.Instance.GetMaxKills());
            Assert.Equal(score * 0.1f, Run.Cash, 0);
        }
    }

    [Theory]
    [InlineData(2, "btn_mainmenu", GUIType.MainMenu, eGameState.MainMenu)]
    [InlineData(2, "btn_restart", GUIType.Rate, eGameState.End)]
    [InlineData(1, "btn_restart", GUIType.MissionBrief, eGameState.Begin)]
    public void RestartAndMainMenuGoWhereTheirHandlersSay(int mode, string button, GUIType screen, eGameState state)
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // A mission uses layout 2 and endless uses layout 1. Roadblocks at 100 m end each run
            // soon.
            Run.Lay(mode == 1 ? 2 : 1, new ZombiePositionDef[0], Run.Roadblocks(100f));
            if (mode == 1) Run.Mission(1); else Run.Endless();
            Run.Wreck();
            MainMenu.AcceptPopups();
            MainMenu.Tap(GUIType.EndGame, button);

            // In endless mode (2), main menu goes to MainMenu and restart goes to Rate in the End
            // state. In a mission (1), restart goes to the brief in the Begin state.
            Assert.True(MainMenu.Shown(screen));
            Assert.Equal(state, Run.Game.gameState);
        }
    }
}
