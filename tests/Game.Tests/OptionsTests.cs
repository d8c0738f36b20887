using UnityEngine;
using Xunit;

public class OptionsTests
{
    static Transform Options { get { return MainMenu.Screen(GUIType.Options).transform; } }

    static bool Shown(string name) { return Options.Find(name).gameObject.activeSelf; }

    static string Label(string name) { return Options.Find(name).GetComponent<TextMesh>().text; }

    static void Tap(string button) { MainMenu.Tap(GUIType.Options, button); }

    [Fact]
    public void TheSettingsAndTheLanguageAreStoredAndAppliedAtTheNextStart()
    {
        using (var world = new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(MainMenu.Shown(GUIType.Options));
            Assert.False(Shown("_menuButton"));

            Tap("SoundOff");
            Tap("MusicOff");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, AudioController.instance.music.volume);
            Assert.True(Shown("_soundOn") && !Shown("_soundOff") && Shown("_musicOn") && !Shown("_musicOff"));

            Assert.Equal("Buttons", Label("ControlsString"));
            Tap("Movement1_On");
            Assert.Equal("Tilt", Label("ControlsString"));
            Assert.Equal("Auto aim: ON", Label("autoAimString"));
            Tap("Aiming1_On");
            Assert.Equal("Auto aim: OFF", Label("autoAimString"));

            Tap("btIdiomas");
            Assert.Equal("Inclinación", Label("ControlsString"));
            Assert.Equal("Sprite1", Options.Find("_languageFlag").GetComponent<SpriteRenderer>().sprite.name);
            var seen = new string[2];
            for (int i = 0; i < seen.Length; i++)
            {
                Tap("btIdiomas");
                seen[i] = Label("autoAimString");
            }
            Assert.Equal(new[] { "Mira automática: NÃO", "Автоприцел: ВЫКЛ" }, seen);

            Tap("btCamera");
            Assert.Equal(2, PlayerPrefs.GetInt("IngameCamera"));

            world.Restart();
            MainMenu.Start();
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, AudioController.instance.music.volume);
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
            Assert.Equal(2, Configuration.Instance.GetAutoAim());
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.Equal("Автоприцел: ВЫКЛ", Label("autoAimString"));
            Tap("btIdiomas");
            Assert.Equal("Auto aim: OFF", Label("autoAimString"));
        }
    }

    [Fact]
    public void PrivacyConsentAndCloudGoThroughTheStandIns()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(Shown("_ConnectToCloud") && !Shown("_SaveOnCloud") && !Shown("_LoadFromCloud"));

            Tap("btnPrivacy");
            Assert.Equal("http://studio.example/game/privacy-policy/", Application.lastOpenedURL);

            Tap("Connect");
            Assert.Contains("Not Connected to Google Play", Engine.log);
            Assert.True(Shown("_ConnectToCloud") && !Shown("_SaveOnCloud") && Shown("_MainPanel") && !Shown("_ConfirmPopUp"));

            Assert.True(Shown("_ConsentButton"));
            Tap("btnConsent");
            Assert.True(Shown("_RevokeConsentPopup"));
            Tap("btnRevoke");
            Assert.False(IxviRo.GetInstance().isConsentAccepted());
            Assert.Contains("IxviRo.restartApp", Engine.log);

            Tap("Resume");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    static void PlayMissionAndPause()
    {
        MainMenu.Tap(GUIType.MissionBrief, "Play");
        Game.instance.SetGameState(eGameState.Pause);
        Engine.Step(30);
    }

    [Fact]
    public void ThePauseShowsTheMissionAndResumesRestartsOrLeaves()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Mission(1, false);
            PlayMissionAndPause();
            Assert.True(MainMenu.Shown(GUIType.Options));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown("_menuButton") && Shown("_restartButton") && Shown("missionsGUI") && !Shown("optionsGUI"));
            Assert.False(Shown("_ConnectToCloud") || Shown("_PrivacyPolicies"));
            Assert.Equal(3, Options.GetComponentsInChildren<ObjectiveLineDisplay>().Length);

            Tap("Resume");
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Equal(eGameState.Play, Game.instance.gameState);
            Assert.Equal(1f, Time.timeScale);

            Game.instance.SetGameState(eGameState.Pause);
            Engine.Step(30);
            Tap("Restart");
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            Assert.Equal(eGameState.Begin, Game.instance.gameState);
            Assert.Equal(1, PlayerPrefs.GetInt("SPGameOverCount"));

            PlayMissionAndPause();
            Tap("Menu");
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
