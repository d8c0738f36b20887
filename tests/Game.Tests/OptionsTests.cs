/*
 * Drives the options screen from the main menu and from a mission's pause by tapping its buttons
 * by name, and checks the sound, music, controls, auto aim, language and camera settings each
 * button changes. A world.Restart() followed by MainMenu.Start() stands for the next launch, so
 * the first test also checks which settings were stored and read back. The helpers look up the
 * options screen and its descendants again on every call, so each check sees the objects as they
 * are after the last tap. Each test owns a GameWorld in a using block, so no state is carried
 * between tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Read afresh on each use, so the helpers always see the screen's current object.
    /// </summary>
    static Transform Options { get { return MainMenu.Screen(GUIType.Options).transform; } }

    /// <summary>
    /// Searches the whole subtree of the options screen, not just its direct children, and returns
    /// the match's transform.
    /// </summary>
    static Transform Find(string name) { return Scenes.Descendant(Options.gameObject, name).transform; }

    /// <summary>
    /// Uses activeInHierarchy, so a button under a hidden panel such as optionsGUI counts as hidden
    /// even when it is itself active.
    /// </summary>
    static bool Shown(string name) { return Find(name).gameObject.activeInHierarchy; }

    /// <summary>
    /// The named object must carry a TextMesh, or GetComponent returns null and reading text
    /// throws.
    /// </summary>
    static string Label(string name) { return Find(name).GetComponent<TextMesh>().text; }

    static void Tap(string button) { MainMenu.Tap(GUIType.Options, button); }

    [Fact]
    public void TheSettingsAndTheLanguageAreStoredAndAppliedAtTheNextStart()
    {
        // Kept in a variable because the test calls Restart on it halfway through.
        using (var world = new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(MainMenu.Shown(GUIType.Options));
            // Opened from the main menu, the Menu button is hidden; the pause test checks that it
            // shows there.
            Assert.False(Shown("Menu"));

            // Each Off button is swapped for its On button once tapped, so the visible button of a
            // pair is always the next action. The volumes assert that Off really sets them to 0.
            Tap("SoundOff");
            Tap("MusicOff");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, AudioController.instance.music.volume);
            Assert.True(Shown("SoundOn") && !Shown("SoundOff") && Shown("MusicOn") && !Shown("MusicOff"));

            Assert.Equal("Buttons", Label("ControlsString"));
            // The controls start on Buttons and auto aim starts on. Movement1_On switches the
            // controls to Tilt and Aiming1_On turns auto aim off.
            Tap("Movement1_On");
            Assert.Equal("Tilt", Label("ControlsString"));
            Assert.Equal("Auto aim: ON", Label("autoAimString"));
            Tap("Aiming1_On");
            Assert.Equal("Auto aim: OFF", Label("autoAimString"));

            // Each btIdiomas tap moves to the next language and relabels the screen at once. The
            // first tap also swaps the flag sprite to Sprite1.
            Tap("btIdiomas");
            Assert.Equal("Inclinación", Label("ControlsString"));
            Assert.Equal("Sprite1", Find("_languageFlag").GetComponent<SpriteRenderer>().sprite.name);
            // The auto aim label read after each of two more taps checks the order of the cycle in
            // one assertion.
            var seen = new string[2];
            for (int i = 0; i < seen.Length; i++)
            {
                Tap("btIdiomas");
                seen[i] = Label("autoAimString");
            }
            Assert.Equal(new[] { "Mira automática: NÃO", "Автоприцел: ВЫКЛ" }, seen);

            Tap("btCamera");
            // The camera choice goes straight to PlayerPrefs under IngameCamera.
            Assert.Equal(2, PlayerPrefs.GetInt("IngameCamera"));

            // After the restart, the muted volumes, tilt controls and auto aim value 2 (the off
            // state set by Aiming1_On above) are all read back from storage.
            world.Restart();
            MainMenu.Start();
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, AudioController.instance.music.volume);
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
            Assert.Equal(2, Configuration.Instance.GetAutoAim());

            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            // The language also survives the restart, still on the last of the three taps. One
            // more tap wraps back to the first language, so the cycle holds four languages.
            Assert.Equal("Автоприцел: ВЫКЛ", Label("autoAimString"));
            Tap("btIdiomas");
            Assert.Equal("Auto aim: OFF", Label("autoAimString"));
            Tap("SoundOn");
            Tap("MusicOn");
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(1f, AudioController.instance.music.volume);
            // From the stored value 2, Aiming1_On gives 1 and Aiming2_On gives 2 again.
            Tap("Aiming1_On");
            Assert.Equal(1, Configuration.Instance.GetAutoAim());
            Tap("Aiming2_On");
            Assert.Equal(2, Configuration.Instance.GetAutoAim());
            Tap("BackOn");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    [Fact]
    public void PrivacyConsentAndCloudGoThroughTheStandIns()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            // While not signed in, only Connect shows; the cloud save and load buttons stay
            // hidden.
            Assert.True(Shown("Connect") && !Shown("SaveOnCloud") && !Shown("LoadFromCloud"));

            Tap("btnPrivacy");
            // The privacy button opens the policy page, which Application.lastOpenedURL records.
            Assert.Equal("http://studio.example/game/privacy-policy/", Application.lastOpenedURL);

            // Connecting while not signed in only logs the message. The panel keeps its buttons
            // and no confirm popup appears.
            Tap("Connect");
            Assert.Contains("Not Connected to Google Play", Engine.log);
            Assert.True(Shown("Connect") && !Shown("SaveOnCloud") && Shown("MainPanel") && !Shown("ConfirmPopUp"));

            Assert.True(Shown("btnConsent"));
            Tap("btnConsent");
            Assert.True(Shown("RevokeConsentPopup"));
            // Revoking clears the consent and logs the restart call. The session goes on, so the
            // popup's other button can still be tapped next.
            Tap("btnRevoke");
            Assert.False(IxviRo.GetInstance().isConsentAccepted());
            Assert.Contains("IxviRo.restartApp", Engine.log);

            Tap("btnDontRevoke");
            Assert.False(Shown("RevokeConsentPopup"));
            Tap("Resume");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));

            // The back key leaves the options in one press.
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            // The 30 steps let the screen change finish before the check.
            MainMenu.Back();
            Engine.Step(30);
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    /// <summary>
    /// Expects the mission brief to be on screen, so the Play tap has a target. The pause button is
    /// then tapped on the HUD that Play leads to.
    /// </summary>
    static void PlayMissionAndPause()
    {
        MainMenu.Tap(GUIType.MissionBrief, "Play");
        MainMenu.Tap(GUIType.HUD, "btn_pause");
    }

    [Fact]
    public void ThePauseShowsTheMissionAndResumesRestartsOrLeaves()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Leaves the mission brief showing, ready for PlayMissionAndPause.
            Run.Mission(1, false);
            PlayMissionAndPause();
            Assert.True(MainMenu.Shown(GUIType.Options));
            // Pausing opens the options screen in its pause form, with time frozen at scale 0 and
            // the missions panel in front. Connect and privacy are not offered there. Mission 1
            // gives three objective rows.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown("Menu") && Shown("Restart") && Shown("missionsGUI") && !Shown("optionsGUI"));
            Assert.False(Shown("Connect") || Shown("btnPrivacy"));
            Assert.Equal(3, Options.GetComponentsInChildren<ObjectiveLineDisplay>().Length);

            // Resume goes back to the HUD in the Play state and sets the time scale back to 1.
            Tap("Resume");
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Equal(eGameState.Play, Game.instance.gameState);
            Assert.Equal(1f, Time.timeScale);

            // Back on the pause menu, the back key resumes in one press.
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Back();
            Engine.Step(30);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            // ShowOptions and ShowMissions swap the two panels, and the setting buttons work in
            // the pause as they do from the menu.
            Tap("ShowOptions");
            Assert.True(Shown("optionsGUI") && !Shown("missionsGUI"));
            Tap("ShowMissions");
            Assert.True(!Shown("optionsGUI") && Shown("missionsGUI"));
            Tap("ShowOptions");
            Tap("btCamera");
            Assert.Equal(2, PlayerPrefs.GetInt("IngameCamera"));
            Tap("Movement1_On");
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
            // Restart returns to the mission brief in the Begin state and counts one game over in
            // SPGameOverCount.
            Tap("Restart");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(eGameState.Begin, Game.instance.gameState);
            Assert.Equal(1, PlayerPrefs.GetInt("SPGameOverCount"));

            PlayMissionAndPause();
            // Leaving through Menu also restores the time scale from the pause's 0 to 1.
            Tap("Menu");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
