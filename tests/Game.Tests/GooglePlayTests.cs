using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;
using Xunit;

public class GooglePlayTests
{
    static ZombieStore Store()
    {
        TestScene.Prefabs();
        ZombieStore store = null;
        Engine.Build(() => store = Scenes.Add<ZombieStore>(Scenes.Object("ZombieStore")));
        return store;
    }

    /// <summary>The options screen with what its cloud buttons show and hide.</summary>
    static GUIOptionsController Options()
    {
        var screen = Scenes.Object("Options");
        var fields = new List<object>();
        foreach (string name in new[] { "_MainPanel", "Tutorial", "_btnYes", "_btnNo", "_ConfirmPopUp", "_overwriteSaveString",
            "_savingString", "_savedString", "_saveFailedString", "_overwriteLoadString", "_loadingString", "_loadedString",
            "_waitString", "_LoadfailedString" })
        {
            fields.Add(name);
            fields.Add(Scenes.Object(name, screen));
        }
        fields.AddRange(new object[] { "_savedDateTime", Scenes.Text("SavedDateTime", screen, "").gameObject,
            "_acceptPosition", Scenes.Object("AcceptPosition", screen).transform,
            "_acceptOnlyPosition", Scenes.Object("AcceptOnlyPosition", screen).transform });
        Scenes.Add<AudioController>(Scenes.Object("AudioController"), "_audioClips", new AudioClip[2]);
        return Scenes.Add<GUIOptionsController>(screen, fields.ToArray());
    }

    static bool Shown(string name)
    {
        return GameObject.Find("Options/" + name) != null;
    }

    [Fact]
    public void CloudSaveAndLoadOfTheOptionsScreenFailWithoutSignInAndKeepTheData()
    {
        using (var world = new GameWorld())
        {
            ZombieStore store = Store();
            store.Give("Cash", 1234);
            store.Save();
            Configuration.Instance.SetMissionData(2, 3);
            GUIOptionsController options = null;
            Engine.Build(() => options = Options());
            Engine.Step();
            string saved = PlayerPrefs.GetString("StoreInventory");

            options.SendMessage("SaveOnCloudOnClick");
            Assert.True(Shown("_overwriteSaveString"));
            options.SendMessage("AcceptCloudTransactionOnClick");
            Engine.Step();
            Assert.True(Shown("_saveFailedString"));
            Assert.False(Shown("_savingString"));
            Assert.False(PlayerPrefs.HasKey("LastGPSSave"));
            options.SendMessage("AcceptCloudTransactionOnClick");
            Assert.False(Shown("_ConfirmPopUp"));

            options.SendMessage("LoadFromCloudOnClick");
            Engine.Step();
            Assert.True(Shown("_LoadfailedString"));
            Assert.False(Shown("_loadingString"));
            Assert.False(Shown("_btnNo"));
            options.SendMessage("AcceptCloudTransactionOnClick");
            Assert.False(Shown("_ConfirmPopUp"));
            Assert.True(Shown("_MainPanel"));

            Assert.Equal(1234, store.FindCurrency("Cash").Stock);
            Assert.Equal(saved, PlayerPrefs.GetString("StoreInventory"));
            Assert.Equal(3, PlayerPrefs.GetInt("Mission2"));
        }
    }

    [Fact]
    public void ASaveInTheSavedGameLayoutBringsBackTheStoreAndTheMissions()
    {
        using (var world = new GameWorld())
        {
            ZombieStore store = Store();
            store.Give("Cash", 500);
            store.Give("pulse", 3);
            Configuration.Instance.SetMissionData(2, 3);

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Configuration.Instance.DateTimeUnParse(new DateTime(2024, 5, 6, 7, 8, 0)));
            byte[] storeData = store.SerializeInventory();
            writer.Write(storeData.Length);
            writer.Write(storeData);
            byte[] configurationData = Configuration.Instance.SerializeToByteArray();
            writer.Write(configurationData.Length);
            writer.Write(configurationData);
            byte[] save = stream.ToArray();

            var loaded = new List<bool>();
            var savedGames = Cloud.Instance.GetComponent<GooglePlayServicesSavedGames>();
            savedGames.LoadSavedGame(loaded.Add);
            savedGames.SendMessage("loadCallback", save);
            savedGames.LoadSavedGame(loaded.Add);
            savedGames.SendMessage("loadCallback", new byte[0]);
            Assert.Equal(new[] { true, false }, loaded);

            store.Take(store.FindCurrency("Cash"), 200);
            store.Take(store.FindProduct("pulse"), 3);
            Configuration.Instance.SetMissionData(2, 0);
            Cloud.Instance.SendMessage("ReadSavedData", save);
            Cloud.Instance.DeserializeData();

            Assert.Equal(500, store.FindCurrency("Cash").Stock);
            Assert.Equal(3, store.FindProduct("pulse").Quantity);
            Assert.Equal(3, PlayerPrefs.GetInt("Mission2"));
        }
    }

    [Fact]
    public void PlayerStatTypeIsAskedOnlyWhileNoneIsStoredAndAFailedAskIsNotStored()
    {
        using (var world = new GameWorld())
        {
            var answers = new List<ePlayerStatType>();
            ZombieGooglePlayGames.Instance.GetPlayerStatType(answers.Add);
            Assert.Empty(answers);
            Engine.Step();
            Assert.Equal(new[] { ePlayerStatType.churner }, answers);
            Assert.False(PlayerPrefs.HasKey("PlayerStatType"));

            ZombieGooglePlayGames.Instance.SetPlayerStatType(ePlayerStatType.lowNPSpenders);
            ZombieGooglePlayGames.Instance.GetPlayerStatType(answers.Add);
            Assert.Equal(ePlayerStatType.lowNPSpenders, answers.Last());
        }
    }

    [Fact]
    public void WithoutSignInLoginFailsAndQuestsComeBackEmpty()
    {
        using (var world = new GameWorld())
        {
            bool? signedIn = null;
            List<IQuest> quests = null;
            ZombieGooglePlayGames.Instance.Login(success => signedIn = success);
            ZombieGooglePlayGames.Instance.Events.GetQuests(q => quests = q, true);

            Assert.False(signedIn);
            Assert.False(ZombieGooglePlayGames.Instance.isLogedIn);
            Assert.Empty(quests);
        }
    }
}
