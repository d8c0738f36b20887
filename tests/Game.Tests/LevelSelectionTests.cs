/*
 * Checks the mission level-selection screen. It reaches the screen through the mode screen's
 * Missions button, then reads the level tiles by their place under "Levels/Level Buttons". The
 * test seeds saved mission data, counts each tile's lit stars and checks its lock icon against
 * that data. It then taps tiles to see that a locked mission keeps the player on the screen and an
 * open one leads to the brief.
 */
using UnityEngine;
using Xunit;

public class LevelSelectionTests
{
    /// <summary>Mission mode's level selection, as the mode screen's Missions opens it.</summary>
    static void Open()
    {
        GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
        Engine.Step(30);
        MainMenu.Tap(GUIType.ModeSelection, "Missions");
    }

    internal static Transform Tile(int level)
    {
        // Tiles are found by child index, so level is 1-based: level 1 is child 0 and level 8 is
        // child 7.
        return MainMenu.Screen(GUIType.LevelSelection).transform.Find("Levels/Level Buttons").GetChild(level - 1);
    }

    static void TapTile(int level)
    {
        MainMenu.Tap(Tile(level).gameObject);
    }

    internal static int StarsShown(int level)
    {
        int stars = 0;
        for (int i = 0; i < 3; i++)
        {
            // Each of the three star slots must show exactly one of its on and off sprites. Only
            // the lit ones are counted, so StarOn0 and StarOn1 active give 2.
            bool on = Tile(level).Find("StarOn" + i).gameObject.activeSelf;
            Assert.NotEqual(on, Tile(level).Find("StarOff" + i).gameObject.activeSelf);
            if (on) stars++;
        }
        return stars;
    }

    [Fact]
    public void EachMissionHasATileWithItsStarsAndOnlyOpenOnesGoToTheBrief()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Mission 1 is saved with 3 stars, mission 2 with 1, and mission 3 is only unlocked,
            // so tile 4 is the first that stays locked.
            Configuration.Instance.SetMissionData(1, 3);
            Configuration.Instance.SetMissionData(2, 1);
            Configuration.Instance.SetMissionUnlocked(3);
            Open();

            Assert.Equal(8, Tile(1).parent.childCount);
            Assert.Equal("1", Tile(1).Find("label").GetComponent<TextMesh>().text);
            Assert.Equal("8", Tile(8).Find("label").GetComponent<TextMesh>().text);
            Assert.Equal(new[] { 3, 1, 0, 0 }, new[] { StarsShown(1), StarsShown(2), StarsShown(3), StarsShown(4) });
            Assert.False(Tile(3).Find("lockedIcon").gameObject.activeSelf);
            Assert.True(Tile(4).Find("lockedIcon").gameObject.activeSelf);

            // A locked tile does nothing: the screen stays and so does the MainMenu state.
            TapTile(4);
            Assert.True(MainMenu.Shown(GUIType.LevelSelection));
            Assert.Equal(eGameState.MainMenu, Game.instance.gameState);
            MainMenu.Tap(GUIType.LevelSelection, "Menu");
            Assert.True(MainMenu.Shown(GUIType.ModeSelection));

            Open();

            TapTile(3);
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(3, Game.instance.currentLevel);
            Assert.Equal(eGameState.Begin, Game.instance.gameState);
        }
    }
}
