using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TheMenuButtonsOpenTheirScreensAndScenes()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Assert.True(MainMenu.Shown(GUIType.MainMenu));

            MainMenu.Tap(GUIType.MainMenu, "btn_store");
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
        }
    }
}
