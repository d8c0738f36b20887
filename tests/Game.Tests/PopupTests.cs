using UnityEngine;
using Xunit;

public class PopupTests
{
    static GameObject Popup { get { return GameObject.Find("GuiManager").transform.Find("Overlays/Popup").gameObject; } }

    static void Escape()
    {
        Input.SetKey(KeyCode.Escape, false, true);
        Engine.Step();
    }

    [Fact]
    public void ThePopupTakesTheTouchesOverTheScreenAndRunsTheCallbackOfTheButtonPressed()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Escape();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Do you really want to quit?", Popup.transform.Find("textMesh").GetComponent<TextMesh>().text);
            Assert.False(MainMenu.Screen(GUIType.MainMenu).inputActive);

            // A finger on a menu button under the popup reaches the popup, not the button.
            MainMenu.Tap(MainMenu.Button(MainMenu.Screen(GUIType.MainMenu).gameObject, "btn_store"));
            Assert.True(Popup.activeInHierarchy);
            Assert.False(MainMenu.Shown(GUIType.InAppStore));

            MainMenu.Tap(MainMenu.Button(Popup, "CancelPopupButton"));
            Assert.False(Popup.activeInHierarchy);
            Assert.True(MainMenu.Screen(GUIType.MainMenu).inputActive);

            // With the cancel button shown, escape cancels.
            Escape();
            Escape();
            Assert.False(Popup.activeInHierarchy);
            Assert.DoesNotContain("Application.Quit", Engine.log);
        }
    }
}
