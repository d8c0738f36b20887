using System.Linq;
using UnityEngine;
using Xunit;

public class MissionBriefTests
{
    /// <summary>The objective rows of a mission screen as the player reads them: the text, and + when its star is on.</summary>
    static string[] Rows(GUIType screen)
    {
        return MainMenu.Screen(screen).GetComponentsInChildren<ObjectiveLineDisplay>()
            .Select(r => r.transform.Find("textMesh").GetComponent<TextMesh>().text
                + (r.transform.Find("starOn").gameObject.activeSelf && !r.transform.Find("starOff").gameObject.activeSelf ? " +" : ""))
            .ToArray();
    }

    static readonly string[] Buttons = { "Next", "Restart", "Menu" };

    static void Win()
    {
        Game.instance.SetGameState(eGameState.Win);
        Engine.Step(60);
        MainMenu.AcceptPopups();
    }

    [Fact]
    public void TheBriefListsTheObjectivesAndTheDebriefMarksThoseReachedAndGoesOn()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Mission(1, false);
            Assert.Equal(new[] { "Kill 10 zombies in total", "Drive 500 m", "Crash into 1 obstacles" }, Rows(GUIType.MissionBrief));

            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Assert.Equal(eGameState.Play, Game.instance.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Empty(Rows(GUIType.MissionBrief));

            Game.instance.achievements[(int)AchievementType.ZombieKills].quantity = 12;
            Win();
            Assert.True(MainMenu.Shown(GUIType.MissionDebrief));
            Assert.Equal(new[] { "Kill 10 zombies in total +", "Drive 500 m", "Crash into 1 obstacles" }, Rows(GUIType.MissionDebrief));
            Assert.True(Buttons.All(b => MainMenu.Screen(GUIType.MissionDebrief).transform.Find(b).gameObject.activeSelf));

            // A player who has rated is not asked again: next goes to the next mission's brief.
            IxviRo.GetInstance().Rate("market");
            MainMenu.Tap(GUIType.MissionDebrief, "Next");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);
            Assert.Equal("Kill 20 zombies in total", Rows(GUIType.MissionBrief)[0]);

            Win();
            MainMenu.Tap(GUIType.MissionDebrief, "Restart");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);

            Win();
            MainMenu.Tap(GUIType.MissionDebrief, "Menu");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    [Fact]
    public void TheLastMissionsDebriefHasNoNext()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Configuration.Instance.SetMissionUnlocked(8);
            Run.Mission(8, false);
            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Win();
            Assert.False(MainMenu.Screen(GUIType.MissionDebrief).transform.Find("Next").gameObject.activeSelf);
            Assert.True(MainMenu.Screen(GUIType.MissionDebrief).transform.Find("Menu").gameObject.activeSelf);
        }
    }
}
