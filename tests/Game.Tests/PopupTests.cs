/*
 * Checks the quit popup that the back key opens on the main menu. While it is up, the menu's input
 * is off and a tap on a menu button goes to the popup instead. Closing it turns the menu's input
 * back on, and a second back press cancels rather than quits.
 */
using UnityEngine;
using Xunit;

public class PopupTests
{
    /// <summary>
    /// Found by path under GuiManager with Transform.Find, which also reaches inactive children, so
    /// the popup can still be checked after it closes.
    /// </summary>
    static GameObject Popup { get { return GameObject.Find("GuiManager").transform.Find("Overlays/Popup").gameObject; } }

    [Fact]
    public void ThePopupTakesTheTouchesOverTheScreenAndRunsTheCallbackOfTheButtonPressed()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Back();
            Assert.True(Popup.activeInHierarchy);
            Assert.Equal("Do you really want to quit?", Popup.transform.Find("textMesh").GetComponent<TextMesh>().text);
            // The menu screen stops reading input while the popup is up.
            Assert.False(MainMenu.Screen(GUIType.MainMenu).inputActive);

            // A finger on a menu button under the popup reaches the popup, not the button.
            MainMenu.Tap(MainMenu.Button(MainMenu.Screen(GUIType.MainMenu).gameObject, "btn_store"));
            Assert.True(Popup.activeInHierarchy);
            Assert.False(MainMenu.Shown(GUIType.InAppStore));

            MainMenu.Tap(MainMenu.Button(Popup, "CancelPopupButton"));
            Assert.False(Popup.activeInHierarchy);
            Assert.True(MainMenu.Screen(GUIType.MainMenu).inputActive);

            // With the cancel button shown, escape cancels.
            MainMenu.Back();
            // The first press opens the popup and the second cancels it, so the log must show no
            // quit call.
            MainMenu.Back();
            Assert.False(Popup.activeInHierarchy);
            Assert.DoesNotContain("Application.Quit", Engine.log);
        }
    }
}
