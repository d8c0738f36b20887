using System;
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;

/// <summary>
/// The game's front for Google Play Games: sign-in, achievements, leaderboards, events, quests and
/// player stats. Events go through GooglePlayServicesEvents and player stats through
/// GooglePlayServicesPlayerStats. Achievement and leaderboard calls need a signed-in player.
/// </summary>
public class ZombieGooglePlayGames : MonoBehaviour
{
    /// <summary>
    /// GooglePlayServicesEvents with the quest requests of the quest screen.
    /// </summary>
    public class QuestEvents : GooglePlayServicesEvents
    {
        /// <summary>
        /// Calls back with every quest, or with an empty list when not signed in or when the
        /// request fails. forceReload asks the network instead of the cache.
        /// </summary>
        public void GetQuests(Action<List<IQuest>> callback, bool forceReload)
        {
            if (!Instance.isLogedIn)
            {
                callback(new List<IQuest>());
                return;
            }

            DataSource source = forceReload ? DataSource.ReadNetworkOnly : DataSource.ReadCacheOrNetwork;
            PlayGamesPlatform.Instance.Quests.FetchMatchingState(source, QuestFetchFlags.All,
                delegate (ResponseStatus status, List<IQuest> quests)
                {
                    if (status == ResponseStatus.Success || status == ResponseStatus.SuccessWithStale)
                    {
                        callback(quests);
                    }
                    else
                    {
                        callback(new List<IQuest>());
                    }
                });
        }

        /// <summary>
        /// Calls back with the accepted quest, or with null when not signed in or when the
        /// request fails.
        /// </summary>
        public void AcceptQuest(IQuest quest, Action<IQuest> callback)
        {
            if (!Instance.isLogedIn)
            {
                callback(null);
                return;
            }

            PlayGamesPlatform.Instance.Quests.Accept(quest,
                delegate (QuestAcceptStatus status, IQuest accepted)
                {
                    callback(status == QuestAcceptStatus.Success ? accepted : null);
                });
        }

        /// <summary>
        /// Calls back with the claimed milestone, or with the milestone as it was when not signed
        /// in or when the request fails (the caller reads its state).
        /// </summary>
        public void ClaimMilestone(IQuestMilestone milestone, Action<IQuestMilestone> callback)
        {
            if (!Instance.isLogedIn)
            {
                callback(milestone);
                return;
            }

            PlayGamesPlatform.Instance.Quests.ClaimMilestone(milestone,
                delegate (QuestClaimMilestoneStatus status, IQuest quest, IQuestMilestone claimed)
                {
                    callback(status == QuestClaimMilestoneStatus.Success ? claimed : milestone);
                });
        }
    }

    private static ZombieGooglePlayGames _instance;

    private QuestEvents _events = new QuestEvents();
    private GooglePlayServicesPlayerStats _playerStats;

    /// <summary>
    /// Looked up in the scene, or created on a new object kept across scene loads.
    /// </summary>
    public static ZombieGooglePlayGames Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ZombieGooglePlayGames>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("ZombieGooglePlayGames");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ZombieGooglePlayGames>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Play Games is started as the SDK asks, which makes it the platform of Social.Active.
    /// </summary>
    void Awake()
    {
        PlayGamesPlatform.Activate();
    }

    public bool isLogedIn
    {
        get { return PlayGamesPlatform.Instance.localUser.authenticated; }
    }

    public QuestEvents Events
    {
        get { return _events; }
    }

    /// <summary>
    /// The stats component sits on this object; it is added on first use.
    /// </summary>
    private GooglePlayServicesPlayerStats PlayerStats
    {
        get
        {
            if (_playerStats == null)
            {
                _playerStats = GetComponent<GooglePlayServicesPlayerStats>();
                if (_playerStats == null)
                {
                    _playerStats = gameObject.AddComponent<GooglePlayServicesPlayerStats>();
                }
            }
            return _playerStats;
        }
    }

    public void Login(LoginDelegate callback)
    {
        PlayGamesPlatform.Instance.Authenticate(delegate (bool success)
        {
            callback(success);
        });
    }

    public void ShowAchievements()
    {
        if (isLogedIn)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            Debug.Log("Achievements need a Google Play sign-in");
        }
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        if (isLogedIn)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
        }
        else
        {
            Debug.Log("Leaderboard " + leaderboardId + " needs a Google Play sign-in");
        }
    }

    /// <summary>
    /// Shows all leaderboards.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (isLogedIn)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Leaderboards need a Google Play sign-in");
        }
    }

    public void IncrementEvent(string id, int quantity)
    {
        _events.IncrementEvent(id, quantity);
    }

    /// <summary>
    /// Zero steps are not sent, like GooglePlayServicesEvents does for events; the game calls
    /// this with the pending count, which is often zero.
    /// </summary>
    public void IncrementAchievement(string id, int steps)
    {
        if (isLogedIn && steps > 0)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(id, steps, delegate (bool success)
            {
                OnAchievementReported(id, success);
            });
        }
    }

    public void UnlockingAchievement(string id)
    {
        if (isLogedIn)
        {
            PlayGamesPlatform.Instance.ReportProgress(id, 100.0, delegate (bool success)
            {
                OnAchievementReported(id, success);
            });
        }
    }

    void OnAchievementReported(string id, bool success)
    {
        if (!success)
        {
            Debug.Log("Achievement " + id + " was not reported");
        }
    }

    public void GetPlayerStatType(Action<ePlayerStatType> callback)
    {
        PlayerStats.GetPlayerStatType(callback);
    }

    public void SetPlayerStatType(ePlayerStatType type)
    {
        PlayerStats.SetPlayerStatType(type);
    }
}
