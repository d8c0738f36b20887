// Stand-in for Google Play Games' PlayGamesPlatform: never signed in.
using System;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// The player is not signed in and sign-in fails, so every request reports failure at once
    /// and the clients it hands out report failure or do nothing.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        private readonly ISavedGameClient _savedGame = new SavedGameClient();
        private readonly IQuestsClient _quests = new QuestsClient();
        private readonly EventsClient _events = new EventsClient();
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public ISavedGameClient SavedGame
        {
            get { return _savedGame; }
        }

        public IQuestsClient Quests
        {
            get { return _quests; }
        }

        public EventsClient Events
        {
            get { return _events; }
        }

        public PlayGamesLocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// There is no sign-in service: the attempt fails at once.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            callback(false);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.ShowAchievementsUI: not signed in");
        }

        public void ShowLeaderboardUI()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.ShowLeaderboardUI: not signed in");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.ShowLeaderboardUI " + leaderboardId + ": not signed in");
        }
    }
}
