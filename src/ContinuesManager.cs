using UnityEngine;

/// <summary>
/// Revive ("continue") pricing. The counter counts the revives paid with a rewarded ad since the
/// last end-game screen: rewarded revives are offered while it is below the limit, and the cash
/// cost grows with it, e.g. 5000, 10000, 20000 with a multiplier of 2.
/// </summary>
public class ContinuesManager : MonoBehaviour
{
    private static ContinuesManager _instance;

    [SerializeField]
    private int reviveCost = 5000;
    [SerializeField]
    private float reviveMultiplier = 2f;
    [SerializeField]
    private int maxRewardedRevives = 1;

    private int _counter;

    /// <summary>
    /// Found in the scene on first use, or created there with the default settings.
    /// </summary>
    public static ContinuesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ContinuesManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("ContinuesManager").AddComponent<ContinuesManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first cash revive's cost: the base cost times the multiplier once per counted revive.
    /// </summary>
    public int GetReviveCost()
    {
        return (int)(reviveCost * Mathf.Pow(reviveMultiplier, _counter));
    }

    /// <summary>
    /// What each cash revive multiplies the cost by.
    /// </summary>
    public float GetReviveMultiplier()
    {
        return reviveMultiplier;
    }

    /// <summary>
    /// Whether a rewarded-ad revive may still be offered.
    /// </summary>
    public bool CheckForRewarded()
    {
        return _counter < maxRewardedRevives;
    }

    public void incrementCounter()
    {
        _counter++;
    }

    public void ResetCounter()
    {
        _counter = 0;
    }
}
