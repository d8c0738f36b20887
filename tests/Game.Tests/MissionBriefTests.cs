/*
 * Plays missions from their brief to their debrief and checks the objective rows and the buttons
 * that lead on. Rows reads each ObjectiveLineDisplay's text and appends + when its star is lit, so
 * "Drive 500 m +" shows both what is asked and that it was reached. Win runs frames until the game
 * state becomes Win and then clears the popups. Empty roads are laid first, so the car can reach
 * the goal with nothing on the way.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionBriefTests
{
    /// <summary>The objective rows of a mission screen as the player reads them: the text, and + when its star is on.</summary>
    static string[] Rows(GUIType screen)
    {
        // A row counts as reached only when starOn shows and starOff is hidden.
        // GetComponentsInChildren skips inactive objects, so a hidden brief gives an empty array.
        return MainMenu.Screen(screen).GetComponentsInChildren<ObjectiveLineDisplay>()
            .Select(r => r.transform.Find("textMesh").GetComponent<TextMesh>().text
                + (r.transform.Find("starOn").gameObject.activeSelf && !r.transform.Find("starOff").gameObject.activeSelf ? " +" : ""))
            .ToArray();
    }

    static readonly string[] Buttons = { "Next", "Restart", "Menu" };

    /// <summary>Frames until the car reaches the goal, then the debrief (and the first daily gift, taken).</summary>
    static void Win()
    {
        // RunUntil gives up after 1500 frames. The 60 frames after it let the debrief show before
        // its popups are accepted.
        Engine.RunUntil(() => Game.instance.gameState == eGameState.Win, 1500);
        Engine.Step(60);
        MainMenu.AcceptPopups();
    }

    [Fact]
    public void TheBriefListsTheObjectivesAndTheDebriefMarksThoseReachedAndGoesOn()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Missions 1 and 2 lay nothing on the road.
            Run.Lay(2, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            Run.Lay(3, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            Run.Mission(1, false);
            Assert.Equal(new[] { "Kill 10 zombies in total", "Drive 500 m", "Crash into 1 obstacles" }, Rows(GUIType.MissionBrief));
            MainMenu.Tap(GUIType.MissionBrief, "Back");
            Assert.True(MainMenu.Shown(GUIType.LevelSelection));
            // Level 1's tile is found by its LevelButtonController.level, not by its place among
            // the tiles.
            MainMenu.Tap(Object.FindObjectsOfType<LevelButtonController>().First(b => b.level == 1).gameObject);

            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Assert.Equal(eGameState.Play, Game.instance.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Empty(Rows(GUIType.MissionBrief));

            Win();
            Assert.True(MainMenu.Shown(GUIType.MissionDebrief));
            // Only the distance objective is reached: the empty road offers no zombies to kill and
            // no obstacle to hit.
            Assert.Equal(new[] { "Kill 10 zombies in total", "Drive 500 m +", "Crash into 1 obstacles" }, Rows(GUIType.MissionDebrief));
            Assert.True(Buttons.All(b => MainMenu.Screen(GUIType.MissionDebrief).transform.Find(b).gameObject.activeSelf));

            // A player who has rated is not asked again: next goes to the next mission's brief.
            IxviRo.GetInstance().Rate("market");
            MainMenu.Tap(GUIType.MissionDebrief, "Next");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);
            Assert.Equal("Kill 20 zombies in total", Rows(GUIType.MissionBrief)[0]);

            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Win();
            // Restart keeps currentLevel at 2 and returns to the brief rather than straight into
            // play.
            MainMenu.Tap(GUIType.MissionDebrief, "Restart");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(2, Game.instance.currentLevel);

            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Win();
            MainMenu.Tap(GUIType.MissionDebrief, "Back");
            Assert.True(MainMenu.Shown(GUIType.LevelSelection));
            MainMenu.Tap(GUIType.LevelSelection, "Menu");
            Assert.True(MainMenu.Shown(GUIType.ModeSelection));

            Run.Mission(2);
            Win();
            // Menu on the debrief leads to the main menu, while Back leads to level selection.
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
            // Unlocking mission 8 lets Run.Mission open it. As the last mission, its debrief hides
            // Next but keeps Menu.
            Configuration.Instance.SetMissionUnlocked(8);
            Run.Lay(9, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            Run.Mission(8);
            Win();
            Assert.False(MainMenu.Screen(GUIType.MissionDebrief).transform.Find("Next").gameObject.activeSelf);
            Assert.True(MainMenu.Screen(GUIType.MissionDebrief).transform.Find("Menu").gameObject.activeSelf);
        }
    }
}
