// Stand-in for Google Play Games' PlayGamesPlatform: signed in only when a test's own call sets
// SignInSucceeds.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Sign-in fails unless SignInSucceeds is set, and until the player is signed in every request
    /// reports failure at once. Signed in, the achievement steps and unlocks the game reports are
    /// kept and listed by the achievements UI, and the clients it hands out serve the player.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>
        /// Set by a test's own call only: the device has an account that signs in.
        /// </summary>
        public static bool SignInSucceeds;

        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly ISavedGameClient _savedGame;
        private readonly IQuestsClient _quests;
        private readonly EventsClient _events;
        private readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

        private PlayGamesPlatform()
        {
            _savedGame = new SavedGameClient(_localUser);
            _quests = new QuestsClient(_localUser);
            _events = new EventsClient(_localUser);
        }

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

        /// <summary>
        /// Makes Play Games the platform Social.Active answers for.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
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

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _localUser.authenticated = SignInSucceeds;
            callback(SignInSucceeds);
        }

        /// <summary>
        /// Adds the steps to the achievement's count.
        /// </summary>
        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (_localUser.authenticated)
            {
                double count;
                _achievements.TryGetValue(achievementId, out count);
                _achievements[achievementId] = count + steps;
            }
            callback(_localUser.authenticated);
        }

        /// <summary>
        /// Sets the achievement's progress in percent (100 unlocks it).
        /// </summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (_localUser.authenticated)
            {
                _achievements[achievementId] = progress;
            }
            callback(_localUser.authenticated);
        }

        /// <summary>
        /// Logs each achievement reported with its steps or progress, as the UI would list them.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform.ShowAchievementsUI: " + (_localUser.authenticated
                ? string.Join(", ", _achievements.Select(a => a.Key + " " + a.Value)) : "not signed in"));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform.ShowLeaderboardUI" + (_localUser.authenticated ? "" : ": not signed in"));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("PlayGamesPlatform.ShowLeaderboardUI " + leaderboardId + (_localUser.authenticated ? "" : ": not signed in"));
        }
    }
}
