using UnityEngine;
using Xunit;

public class ResultsTests
{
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
            Run.Endless();
            Run.Drive(2350f);
            Run.Game.kills += 4;   // as four zombies dying raise it
            Run.Wreck();

            Assert.Equal("2.4", Label("InfoLabelDistance"));
            Assert.Equal("2,350", Label("MoneyLabelDistance"));
            Assert.Equal("4", Label("InfoLabelKills"));
            Assert.Equal("2,350", Label("LabelScore"));
            Assert.Equal("235", Label("LabelMoney"));
            Assert.True(MainMenu.Screen(GUIType.EndGame).transform.Find("btn_restart").gameObject.activeSelf);

            MainMenu.AcceptPopups();   // the first daily gift
            MainMenu.Tap(GUIType.EndGame, "btn_achievements");
            Assert.Contains("Not Connected to Google Play", Engine.log);
            Assert.True(MainMenu.Shown(GUIType.EndGame));

            world.Restart();
            MainMenu.Start();
            Assert.Equal(2350f, Configuration.Instance.GetHighScore(), 0);
            Assert.Equal(2350, Configuration.Instance.GetTotalMeters());
            Assert.Equal(2350, Configuration.Instance.GetMaxMeters());
            Assert.Equal(4, Configuration.Instance.GetTotalKills());
            Assert.Equal(4, Configuration.Instance.GetMaxKills());
            Assert.Equal(235f, Run.Cash, 0);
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
            if (mode == 1) Run.Mission(1); else Run.Endless();
            Run.Wreck();
            MainMenu.AcceptPopups();
            MainMenu.Tap(GUIType.EndGame, button);

            Assert.True(MainMenu.Shown(screen));
            Assert.Equal(state, Run.Game.gameState);
        }
    }
}
