/*
 * Checks the game's Google Play Games wrapper, ZombieGooglePlayGames, from the menus while signed
 * out, while signed in, and when saving to and loading from the cloud. Sign-in is arranged through
 * PlayGamesPlatform.SignInSucceeds before the menu starts, and the platform's calls are read back
 * as lines from Engine.log. Cloud saves go through a file in the world's data folder, which lets
 * one test carry a save from one GameWorld into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;
using Xunit;

public class GooglePlayTests
{
    /// <summary>
    /// Tells whether an object under the Options screen is shown, counting its parents' active
    /// state as well as its own.
    /// </summary>
    static bool OnOptions(string name)
    {
        return Scenes.Descendant(MainMenu.Screen(GUIType.Options).gameObject, name).activeInHierarchy;
    }

    static string SavedGamesFile(GameWorld world)
    {
        return Path.Combine(world.DataPath, "PlayGamesSavedGames.bin");
    }

    [Fact]
    public void PlayerStatTypeIsAskedOnlyWhileNoneIsStoredAndAFailedAskIsNotStored()
    {
        using (var world = new GameWorld())
        {
            var answers = new List<ePlayerStatType>();
            // The answer does not arrive during the call but one step later. With nothing stored
            // it is churner, and that answer is not written to PlayerPrefs.
            ZombieGooglePlayGames.Instance.GetPlayerStatType(answers.Add);
            Assert.Empty(answers);
            Engine.Step();
            Assert.Equal(new[] { ePlayerStatType.churner }, answers);
            Assert.False(PlayerPrefs.HasKey("PlayerStatType"));

            // Once a type has been set, Get answers with the stored one.
            ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.lowNPSpenders);
            ZombieGooglePlayGames.Instance.GetPlayerStatType(answers.Add);
            Assert.Equal(ePlayerStatType.lowNPSpenders, answers.Last());
        }
    }

    [Fact]
    public void WithoutSignInTheMenusButtonsFailAndQuestsComeBackEmpty()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_achievements");
            MainMenu.Tap(GUIType.MainMenu, "btn_leaderboard");
            List<IQuest> quests = null;
            ZombieGooglePlayGames.Instance.Events.GetQuests(q => quests = q, true);

            // Each of the two menu taps logs one failure line, and neither reaches a Show call on
            // the platform.
            Assert.Equal(2, Engine.log.Count(l => l == "Not Connected to Google Play"));
            Assert.DoesNotContain(Engine.log, l => l.StartsWith("PlayGamesPlatform.Show"));
            Assert.False(ZombieGooglePlayGames.Instance.isLogedIn);
            Assert.Empty(quests);
        }
    }

    [Fact]
    public void SignedInTheMenusButtonsSignInAndShowWhatTheRunReportedToPlayGames()
    {
        using (new GameWorld())
        {
            // Set before the menu starts, so sign-in succeeds from the first attempt.
            PlayGamesPlatform.SignInSucceeds = true;
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_leaderboard");
            Assert.Contains("PlayGamesPlatform.ShowLeaderboardUI", Engine.log);

            Run.Lay(1, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            Run.Endless();
            Run.To(1150f);   // 1100 m from the start
            // Leaving the run through pause and the Menu button ends it and reports the distance
            // as an event; the pending popups are then accepted before the main menu buttons are
            // tapped.
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Tap(GUIType.Options, "Menu");
            MainMenu.AcceptPopups();   // the first daily gift
            Assert.Contains("PlayGamesPlatform.Events: EVENT_ID_DISTANCE_KM 1", Engine.log);

            MainMenu.Tap(GUIType.MainMenu, "btn_achievements");
            MainMenu.Tap(GUIType.MainMenu, "btn_leaderboard");
            // Only the latest achievements line is checked, the one shown after the run.
            string shown = Engine.log.Last(l => l.StartsWith("PlayGamesPlatform.ShowAchievementsUI"));
            Assert.Contains("ACHIEVEMENT_ID_TOTAL_METERS_1 11", shown);
            Assert.Contains("ACHIEVEMENT_ID_DISTANCE_1000 100", shown);
            Assert.Equal("PlayGamesPlatform.ShowLeaderboardUI", Engine.log.Last(l => l.StartsWith("PlayGamesPlatform.ShowLeaderboardUI")));
        }
    }

    [Fact]
    public void SignedInTheCloudSaveOfOneStartIsLoadedOnAnotherAndLevelSelectionShowsItsStars()
    {
        // cloud and savedAt carry the save out of the first world into the second.
        byte[] cloud;
        string savedAt;
        using (var world = new GameWorld())
        {
            PlayGamesPlatform.SignInSucceeds = true;
            MainMenu.Start();
            // The store is saved and mission 2 given 3 stars before connecting, so both go into
            // the cloud save.
            ZombieStore.instance.Give("Cash", 1234);
            ZombieStore.instance.Give("CarJeep", 1);
            ZombieStore.instance.Save();
            Configuration.Instance.SetMissionData(2, 3);
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.True(OnOptions("Connect") && !OnOptions("SaveOnCloud"));

            MainMenu.Tap(GUIType.Options, "Connect");
            Assert.Contains("Connected to Google Play", Engine.log);
            Assert.True(OnOptions("SaveOnCloud") && OnOptions("LoadFromCloud") && OnOptions("EditCloud") && !OnOptions("Connect"));

            // Cancel returns to the main panel. A second SaveOnCloud asks to overwrite; the first
            // accept saves and records LastGPSSave, and the second accept closes the popup.
            MainMenu.Tap(GUIType.Options, "SaveOnCloud");
            MainMenu.Tap(GUIType.Options, "CancelCloudTransaction");
            Assert.True(OnOptions("MainPanel") && !OnOptions("ConfirmPopUp"));
            MainMenu.Tap(GUIType.Options, "SaveOnCloud");
            Assert.True(OnOptions("_overwriteSaveString"));
            MainMenu.Tap(GUIType.Options, "AcceptCloudTransaction");
            Assert.True(OnOptions("_savedString"));
            Assert.False(OnOptions("_saveFailedString"));
            savedAt = PlayerPrefs.GetString("LastGPSSave");
            MainMenu.Tap(GUIType.Options, "AcceptCloudTransaction");
            Assert.True(OnOptions("MainPanel") && !OnOptions("ConfirmPopUp"));

            MainMenu.Tap(GUIType.Options, "EditCloud");
            Assert.Contains("PlayGamesPlatform.ShowSelectSavedGameUI Select saved game: FilenameSaved", Engine.log);
            // The saved-games file is copied as bytes to seed the second world's data folder.
            cloud = File.ReadAllBytes(SavedGamesFile(world));
        }

        using (var world = new GameWorld())
        {
            // The folder is created first, since nothing has written to this new DataPath yet.
            Directory.CreateDirectory(world.DataPath);
            File.WriteAllBytes(SavedGamesFile(world), cloud);
            PlayGamesPlatform.SignInSucceeds = true;
            MainMenu.Start();
            // The local store starts with no cash, so the cash, the Jeep and mission 2's stars can
            // come only from loading the cloud save.
            Assert.Equal(0f, Run.Cash);
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            MainMenu.Tap(GUIType.Options, "Connect");

            MainMenu.Tap(GUIType.Options, "LoadFromCloud");
            Assert.True(OnOptions("_overwriteLoadString"));
            // The overwrite prompt shows the time recorded at save, parsed back and formatted in
            // the short general pattern of the game's culture.
            Assert.Equal(Configuration.Instance.DateTimeParse(savedAt).ToString("g", Configuration.Instance.currentCulture),
                MainMenu.Screen(GUIType.Options).GetComponentsInChildren<TextMesh>().First(t => t.name == "_savedDateTime").text);
            MainMenu.Tap(GUIType.Options, "AcceptCloudTransaction");
            Assert.True(OnOptions("_loadedString"));
            Assert.Equal(1234f, Run.Cash);
            Assert.Equal(1, ZombieStore.instance.FindProduct("CarJeep").Quantity);
            Assert.Equal(3, PlayerPrefs.GetInt("Mission2"));

            MainMenu.Tap(GUIType.Options, "AcceptCloudTransaction");
            MainMenu.Tap(GUIType.Options, "BackOn");
            // Mode selection is shown directly and given 30 frames before Missions opens level
            // selection.
            GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
            Engine.Step(30);
            MainMenu.Tap(GUIType.ModeSelection, "Missions");
            Assert.Equal(3, LevelSelectionTests.StarsShown(2));
        }
    }
}
