/*
 * Classifies the signed-in player from Play Games player stats and caches the type in PlayerPrefs
 * under "PlayerStatType". A request checks that cache first. On a miss it starts a coroutine that
 * waits each frame for LoadStats to finish, then hands the result to the caller and sends a
 * one-time analytics event. Only categorized types from LoadStats are written to the cache, so the
 * churner fallback given to callers is not persisted.
 */
using UnityEngine;
using System.Collections;

using System;


public class GooglePlayServicesPlayerStats : MonoBehaviour {

    private bool _gettingPlayerStatType;
    private Action<ePlayerStatType> _playerStatTypeCallback;
    private ePlayerStatType _playerStatTypeResult;
    private Coroutine _gettingPlayerStatTypeRoutine;

    void LoadStats(Action<ePlayerStatType> callback)
    {
        if (UnityEngine.Social.Active.localUser.authenticated)
        {
            (GooglePlayGames.PlayGamesPlatform.Instance.localUser as GooglePlayGames.PlayGamesLocalUser).GetStats((codes, stats) =>
                {
                    // Cached stats count as success. For example, churn 0.3, spend percentile 0.7
                    // and 3 purchases give lowNPSpenders, while churn 0.6 gives churner whatever
                    // the spending. With no churn probability, or with churn at most 0.5 and no
                    // spend percentile, the type stays uncategorized.
                    if (codes == GooglePlayGames.BasicApi.CommonStatusCodes.Success || codes == GooglePlayGames.BasicApi.CommonStatusCodes.SuccessCached)
                    {
                        ePlayerStatType type = ePlayerStatType.uncategorized;
                        if(stats.HasChurnProbability())
                        {
                            if(stats.ChurnProbability > 0.5f)
                            {
                                type = ePlayerStatType.churner;
                            }
                            else if(stats.HasSpendPercentile())
                            {
                                if(stats.SpendPercentile < 0.5f)
                                {
                                    type = ePlayerStatType.noSpender;
                                }
                                else if(stats.HasNumberOfPurchases())
                                {
                                    if(stats.NumberOfPurchases < 5)
                                    {
                                        type = ePlayerStatType.lowNPSpenders;
                                    }
                                    else
                                    {
                                        type = ePlayerStatType.highNPSpenders;
                                    }
                                }
                                else
                                {
                                    // A spend percentile of at least 0.5 with no purchase count is
                                    // treated as a high spender.
                                    type = ePlayerStatType.highNPSpenders;
                                }
                            }
                        }
                        if(type != ePlayerStatType.uncategorized)
                        {
                            SetPlayerStatType(type);
                        }
                        callback(type);
                    }
                    else
                    {
                        callback(ePlayerStatType.uncategorized);
                    }
                });
        }
        else
        {
            callback(ePlayerStatType.uncategorized);
        }
    }

    public void GetPlayerStatType(Action<ePlayerStatType> callback)
	{
        ePlayerStatType type = (ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType", (int)ePlayerStatType.uncategorized);
        // A stored categorized value answers synchronously and skips both the stats request and
        // the analytics event.
        if(type != ePlayerStatType.uncategorized)
        {
            callback(type);
        }
        else
        {
            _gettingPlayerStatType = false;
            _playerStatTypeCallback = callback;
            _playerStatTypeResult = ePlayerStatType.uncategorized;
            // Only the latest caller's callback is kept. The earlier wait is stopped so that it
            // cannot deliver the same result to that callback a second time.
            if(_gettingPlayerStatTypeRoutine != null)
            {
                StopCoroutine(_gettingPlayerStatTypeRoutine);
            }
            // The coroutine starts before LoadStats, so its first check sees the flag false. The
            // callback therefore runs on a later frame even when LoadStats answers immediately, as
            // it does for a signed-out user.
            _gettingPlayerStatTypeRoutine = StartCoroutine(ReturnCallbackPlayerStatType());
            LoadStats((t) =>
                {
                    if(t == ePlayerStatType.uncategorized)
                    {
                        // Unknown or failed results reach the caller as churner.
                        t = ePlayerStatType.churner;
                    }
                    _playerStatTypeResult = t;
                    _gettingPlayerStatTypeRoutine = null;
                    _gettingPlayerStatType = true;
                });
        }
	}

    IEnumerator ReturnCallbackPlayerStatType()
    {
        while(!_gettingPlayerStatType)
        {
            yield return null;
        }
        if(_playerStatTypeCallback != null)
        {
            _playerStatTypeCallback(_playerStatTypeResult);
        }
        SendEventPlayerStatType();
    }

    void SendEventPlayerStatType()
    {
        // The "SendEventPlayerStatType" flag limits the event to once while PlayerPrefs keep it,
        // and it is set only when a categorized type is stored.
        if(PlayerPrefs.GetInt("SendEventPlayerStatType", 0) == 0)
        {
            ePlayerStatType type = (ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType", (int)ePlayerStatType.uncategorized);
            if(type != ePlayerStatType.uncategorized)
            {
                PlayerPrefs.SetInt("SendEventPlayerStatType", 1);
                AnalyticsController.instance.SaveEvent("User Type", "Identified", type.ToString(), 1);
            }
        }
    }

    public void SetPlayerStatType(ePlayerStatType type)
    {
        PlayerPrefs.SetInt("PlayerStatType", (int)type);
    }
}
