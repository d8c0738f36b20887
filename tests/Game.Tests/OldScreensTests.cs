/*
 * Builds the time selection, input selection and in-game options screens and a GUIController
 * inside the test. It checks the scenes they load, the settings they save and the sound volume
 * they set. Screen creates an orthographic GUI Camera with each screen, Button places colliders in
 * front of it, and Switch adds a BtnController whose On child shows its state. Tap sends a single
 * Ended touch at the button's screen point, since these screens act on a lifted finger, where
 * MainMenu.Tap sends a full press. Each test loads prefabs with TestScene.Prefabs before building.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OldScreensTests
{
    const string TimeSelection = "SceneTimeSelection";
    const string InputSelection = "SceneInputSelection";

    /// <summary>
    /// Mask value 1 is bit 0, Unity's Default layer, which the screens use to test touches against
    /// the buttons.
    /// </summary>
    static readonly LayerMask DefaultLayer = 1;

    static GameObject Screen(string name)
    {
        // Each screen brings its own camera named GUI Camera, and Tap finds it by that name.
        Scenes.Object("GUI Camera").AddComponent<Camera>().orthographic = true;
        return Scenes.Object(name);
    }

    /// <summary>A button collider in front of the GUI camera.</summary>
    static GameObject Button(string name, GameObject screen, float x)
    {
        GameObject button = Scenes.Object(name, screen);
        // Buttons share y and z and differ only in x, so each screen point falls on one collider.
        button.transform.position = new Vector3(x, 0f, 5f);
        button.AddComponent<BoxCollider>();
        return button;
    }

    /// <summary>A button with its BtnController and the "on" sprite it shows or hides.</summary>
    static GameObject Switch(string name, GameObject screen, float x)
    {
        GameObject button = Button(name, screen, x);
        Scenes.Add<BtnController>(button, "_btnOn", Scenes.Object("On", button));
        return button;
    }

    static bool IsOn(GameObject button)
    {
        return button.transform.Find("On").gameObject.activeSelf;
    }

    /// <summary>A finger lifted over the button, as the screens read touches.</summary>
    static void Tap(string button)
    {
        // Only the first camera named GUI Camera is used, so one screen with its camera is built
        // per world.
        Camera camera = Camera.allCameras.First(c => c.name == "GUI Camera");
        Vector3 point = camera.WorldToScreenPoint(GameObject.Find(button).transform.position);
        // Only the Ended phase is sent, with no Began before it and one frame stepped after it.
        Input.SetTouches(new Touch { position = point, phase = TouchPhase.Ended });
        Engine.Step();
    }

    static void BuildTimeSelection()
    {
        GameObject screen = Screen("TimeSelection");
        Button("btn_day", screen, -4f);
        Button("btn_night", screen, 0f);
        Button("btn_back", screen, 4f);
        // Fields are set by name through Scenes.Add, as for the other screens below.
        Scenes.Add<GuiTimeSelection>(screen, "Layer", DefaultLayer);
    }

    static void BuildInputSelection()
    {
        GameObject screen = Screen("InputSelection");
        Scenes.Add<GuiInputSelection>(screen, "Layer", DefaultLayer,
            "_btn_back", Button("btn_back", screen, -6f), "_btn_play", Button("btn_play", screen, -4f),
            "_btn_input1", Switch("btn_inputmode1", screen, 0f), "_btn_input2", Switch("btn_inputmode2", screen, 2f),
            "_btn_input3", Switch("btn_inputmode3", screen, 4f));
    }

    [Theory]
    [InlineData("btn_day", true, "SceneInGame", false)]
    [InlineData("btn_night", true, "SceneInGameNight", true)]
    [InlineData("btn_day", false, InputSelection, false)]
    [InlineData("btn_back", true, "SceneModeSelection", false)]
    public void TimeSelectionStoresDayOrNightAndLoadsTheGameOnceInputSelectionWasSeen(string button, bool inputSelectionSeen, string scene, bool night)
    {
        using (var world = new GameWorld())
        {
            TestScene.Prefabs();
            // Whether input selection was seen decides the path. Once seen, day or night loads a
            // game scene directly; otherwise the choice goes on to input selection first.
            if (inputSelectionSeen) Configuration.Instance.setInputSelectionShowed();
            Engine.RegisterScene(TimeSelection, BuildTimeSelection);
            Engine.LoadScene(TimeSelection);
            // One frame lets the loaded screen start before it is tapped.
            Engine.Step();

            Tap(button);

            Assert.Equal(scene, Application.loadedLevelName);
            // Only night sets the night mode; day and back leave it false.
            Assert.Equal(night, Configuration.Instance.getNightMode());
        }
    }

    [Fact]
    public void NightChosenBeforeInputSelectionIsPlayedAfterIt()
    {
        using (var world = new GameWorld())
        {
            TestScene.Prefabs();
            Engine.RegisterScene(TimeSelection, BuildTimeSelection);
            Engine.RegisterScene(InputSelection, BuildInputSelection);
            Engine.LoadScene(TimeSelection);
            Engine.Step();

            Tap("btn_night");
            Assert.Equal(InputSelection, Application.loadedLevelName);
            Engine.Step();
            // The first input mode switch starts off.
            Assert.False(IsOn(GameObject.Find("btn_inputmode1")));
            // Play keeps the night chosen earlier, loads the night game scene, and records input
            // selection as seen.
            Tap("btn_play");

            Assert.Equal("SceneInGameNight", Application.loadedLevelName);
            Assert.True(Configuration.Instance.getInputSelectionShowed());
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InGameOptionsToggleSoundAndMusicAndLeaveForTheMenuOnlyOutsideAMatch(bool paused)
    {
        using (var world = new GameWorld())
        {
            TestScene.Prefabs();
            GameObject screen = null;
            Engine.Build(() =>
            {
                // The Game's state decides which button shows: btn_mainmenu while paused, btn_back
                // otherwise.
                Scenes.Add<Game>(Scenes.Object("Game"), "_debugMode", true).gameState = paused ? eGameState.Pause : eGameState.MainMenu;
                Scenes.Object("MusicSource").AddComponent<AudioSource>();
                screen = Screen("InGameOptions");
                Scenes.Add<GuiInGameOptions>(screen, "Layer", DefaultLayer,
                    "_btn_back", Button("btn_back", screen, -6f), "_btn_mainmenu", Button("btn_mainmenu", screen, -4f),
                    "_btn_resume", Button("btn_resume", screen, -2f), "_btn_restart", Button("btn_restart", screen, 0f),
                    "btnMovement1", Switch("btn_inputmode1", screen, 2f), "btnMovement2", Switch("btn_inputmode2", screen, 3f),
                    "btnAiming1", Switch("btn_inputmode3", screen, 4f), "btnAiming2", Switch("btn_aiming2", screen, 5f),
                    "_btn_sound", Switch("btn_sound", screen, 6f), "_btn_music", Switch("btn_music", screen, 7f));
            });
            Engine.Step();
            Assert.Equal(!paused, screen.transform.Find("btn_back").gameObject.activeSelf);
            Assert.Equal(paused, screen.transform.Find("btn_mainmenu").gameObject.activeSelf);
            Assert.True(IsOn(GameObject.Find("btn_sound")));

            // Each switch tap turns its setting off. Sound saves 0 and sets AudioListener.volume
            // to 0, Music saves 0 and silences MusicSource, and both On sprites hide.
            Tap("btn_sound");
            Tap("btn_music");

            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(IsOn(GameObject.Find("btn_sound")));
            Assert.Equal(0, PlayerPrefs.GetInt("Music"));
            Assert.Equal(0f, GameObject.Find("MusicSource").GetComponent<AudioSource>().volume);
            Assert.False(IsOn(GameObject.Find("btn_music")));

            // Escape loads SceneMainMenu only outside a match; while paused no scene is loaded, so
            // loadedLevelName stays empty.
            Input.SetKey(KeyCode.Escape, true, true);
            Engine.Step();
            Assert.Equal(paused ? "" : "SceneMainMenu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void GuiControllerCreatesTheScreensOfEachStateAndDestroysThoseItReplaces()
    {
        using (var world = new GameWorld())
        {
            TestScene.Prefabs();
            GUIController gui = Scenes.Add<GUIController>(Scenes.Object("GUI"),
                "GuiMainMenuType", Engine.Prefab("Menu"), "GuiInGameType", Engine.Prefab("InGame"),
                "GuiInGameOptionsType", Engine.Prefab("Options"), "GuiEndGameType", Engine.Prefab("End"));
            // change sets the state and steps a frame so that destroyed screens are gone. It then
            // lists which of the four clones exist, in a fixed order.
            System.Func<eGameState, string> change = state =>
            {
                gui.ChangeGui(state);
                Engine.Step();
                return string.Join(",", new[] { "Menu", "InGame", "Options", "End" }.Where(n => GameObject.Find(n + "(Clone)") != null));
            };

            // Each state shows only its own screen, because the one it replaces is destroyed.
            Assert.Equal("Menu", change(eGameState.MainMenu));
            Assert.Equal("InGame", change(eGameState.Begin));
            Assert.Equal(1f, AudioListener.volume);
            // Pause sets AudioListener.volume to 0, and going back to Begin restores 1.
            Assert.Equal("Options", change(eGameState.Pause));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("InGame", change(eGameState.Begin));
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal("End", change(eGameState.End));
            Assert.Equal("Menu", change(eGameState.MainMenu));

            // With sound off in Configuration, leaving pause for Begin keeps the volume at 0.
            Configuration.Instance.SetSound(false);
            change(eGameState.Pause);
            change(eGameState.Begin);
            Assert.Equal(0f, AudioListener.volume);
        }
    }
}
