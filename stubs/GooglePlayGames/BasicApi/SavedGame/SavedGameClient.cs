// Stand-in for Google Play Games' saved-game client: the signed-in player's saved games, kept in
// PlayGamesSavedGames.bin in the data folder as the service would keep them.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Not signed in, every request calls back at once with an authentication error and no data.
    /// Signed in, opening a saved game that does not exist gives an empty one; reading gives the
    /// bytes of the opened saved game; a commit stores the bytes with the metadata update. There
    /// is one device, so there is never a conflict to resolve.
    /// </summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private class SavedGame : ISavedGameMetadata
        {
            public string Filename;
            public byte[] Data = new byte[0];

            public string Description { get; set; } = string.Empty;

            public TimeSpan TotalTimePlayed { get; set; }
        }

        private readonly PlayGamesLocalUser _user;

        internal SavedGameClient(PlayGamesLocalUser user)
        {
            _user = user;
        }

        private static string StorePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayGamesSavedGames.bin"); }
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!_user.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            SavedGame game;
            if (!Load().TryGetValue(filename, out game))
            {
                game = new SavedGame { Filename = filename };
            }
            callback(SavedGameRequestStatus.Success, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGame game = metadata as SavedGame;
            if (!_user.authenticated || game == null)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, game.Data);
        }

        /// <summary>
        /// A null description or play time in the update leaves the saved game's own.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGame game = metadata as SavedGame;
            if (!_user.authenticated || game == null)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            var saved = new SavedGame
            {
                Filename = game.Filename,
                Data = updatedBinaryData,
                Description = updateForMetadata.UpdatedDescription ?? game.Description,
                TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? game.TotalTimePlayed
            };
            Dictionary<string, SavedGame> games = Load();
            games[saved.Filename] = saved;
            Save(games);
            callback(SavedGameRequestStatus.Success, saved);
        }

        /// <summary>
        /// There is nobody to pick a saved game: the picker logs the saved games it lists and is
        /// closed.
        /// </summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!_user.authenticated)
            {
                callback(SelectUIStatus.AuthenticationError, null);
                return;
            }
            Debug.Log("PlayGamesPlatform.ShowSelectSavedGameUI " + uiTitle + ": " + string.Join(", ", Load().Keys));
            callback(SelectUIStatus.UserClosedUI, null);
        }

        /// <summary>
        /// The file holds the count of saved games, then for each its name, description, play
        /// time in ticks, and its bytes after their length.
        /// </summary>
        private static Dictionary<string, SavedGame> Load()
        {
            var games = new Dictionary<string, SavedGame>();
            if (File.Exists(StorePath))
            {
                using (var reader = new BinaryReader(File.OpenRead(StorePath)))
                {
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        var game = new SavedGame { Filename = reader.ReadString(), Description = reader.ReadString() };
                        game.TotalTimePlayed = TimeSpan.FromTicks(reader.ReadInt64());
                        game.Data = reader.ReadBytes(reader.ReadInt32());
                        games[game.Filename] = game;
                    }
                }
            }
            return games;
        }

        private static void Save(Dictionary<string, SavedGame> games)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (var writer = new BinaryWriter(File.Create(StorePath)))
            {
                writer.Write(games.Count);
                foreach (SavedGame game in games.Values)
                {
                    writer.Write(game.Filename);
                    writer.Write(game.Description);
                    writer.Write(game.TotalTimePlayed.Ticks);
                    writer.Write(game.Data.Length);
                    writer.Write(game.Data);
                }
            }
        }
    }
}
