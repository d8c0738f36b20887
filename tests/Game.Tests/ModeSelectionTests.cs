/*
 * Checks where the mode screen and the world screen lead. Missions sets game mode 1 and opens
 * level selection, Endless sets mode 2 and opens power-up selection, and Menu returns to the main
 * menu. The world screen is assembled inside the test with a GuiWorldSelectionController. The mode
 * set before it is built decides whether World2 or the Locked cover shows.
 */
using UnityEngine;
using Xunit;

public class ModeSelectionTests
{
    static void Open(GUIType type)
    {
        // Thirty frames after ChangeGUI let the screen show before its buttons are tapped.
        GuiManager.instance.ChangeGUI(type);
        Engine.Step(30);
    }

    [Fact]
    public void MissionsGoToLevelSelectionAndEndlessToThePowerUpsAndMenuBack()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Open(GUIType.ModeSelection);

            MainMenu.Tap(GUIType.ModeSelection, "Missions");
            Assert.True(MainMenu.Shown(GUIType.LevelSelection));
            Assert.Equal(1, GuiManager.instance.GetGameMode());

            Open(GUIType.ModeSelection);
            MainMenu.Tap(GUIType.ModeSelection, "Endless");
            Assert.True(MainMenu.Shown(GUIType.PowerUpSelection));
            Assert.Equal(2, GuiManager.instance.GetGameMode());

            Open(GUIType.ModeSelection);
            MainMenu.Tap(GUIType.ModeSelection, "Menu");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    /// <summary>The world screen has no GUIType slot: it is built here as its scene object would be.</summary>
    [Theory]
    [InlineData(1, "World1", GUIType.LevelSelection)]
    [InlineData(2, "World2", GUIType.PowerUpSelection)]
    public void TheWorldScreenShowsTheSecondWorldForEndlessOnlyAndGoesOnByMode(int mode, string button, GUIType next)
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // The mode is set before the world screen is built, so the controller already sees it
            // in its first frames.
            GuiManager.instance.SetGameMode(mode);
            GameObject world = null;
            Engine.Build(() =>
            {
                // In front of the menu's screens, with its own touch reader.
                world = Scenes.Object("WorldSelection");
                world.transform.position = new Vector3(0f, 0f, -1f);
                Scenes.TouchReader(world, GameObject.Find("GUI Camera").GetComponent<Camera>());
                Scenes.Buttons(world, "World1", "World2", "Menu");
                // The controller gets World2 and a Locked object as fields: in mode 2 World2 is
                // enabled, and in mode 1 Locked shows instead.
                Scenes.Add<GuiWorldSelectionController>(world, "world2Enabled", world.transform.Find("World2").gameObject, "locked", Scenes.Object("Locked", world));
            });
            Assert.Equal(mode == 2, world.transform.Find("World2").gameObject.activeSelf);
            Assert.Equal(mode == 1, world.transform.Find("Locked").gameObject.activeSelf);

            // By the InlineData pairs, World1 in mode 1 leads to level selection and World2 in
            // mode 2 to power-up selection.
            MainMenu.Tap(MainMenu.Button(world, button));
            Assert.True(MainMenu.Shown(next));

            MainMenu.Tap(MainMenu.Button(world, "Menu"));
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }
}
