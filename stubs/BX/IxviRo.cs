// Stand-in for the BX/IxviRo ads, consent, rating and remote-settings SDK (global class).
using System.Collections.Generic;

/// <summary>
/// No network and no ad network: no ad is ever available, an interstitial asked for is reported
/// closed to every listener at once, a rewarded ad is reported as not watched, and remote
/// properties return the default the caller passes. Ads stay on until OnPurchaseCompleted.
/// </summary>
public class IxviRo
{
    private static IxviRo _instance;

    private readonly List<IBXListener> _listeners = new List<IBXListener>();
    private bool _adsEnabled = true;
    private bool _bannerRequested;
    private bool _consentAccepted = true;
    private bool _rated;
    private int _adReward;

    public static IxviRo GetInstance()
    {
        if (_instance == null)
        {
            _instance = new IxviRo();
        }
        return _instance;
    }

    #region Listeners

    /// <summary>
    /// A listener already added is not added twice, so it hears each event once.
    /// </summary>
    public void AddListener(IBXListener listener)
    {
        if (!_listeners.Contains(listener))
        {
            _listeners.Add(listener);
        }
    }

    public void RemoveListener(IBXListener listener)
    {
        _listeners.Remove(listener);
    }

    /// <summary>
    /// Works on a copy, because a listener may add or remove listeners from its callback.
    /// </summary>
    private void Notify(System.Action<IBXListener> call)
    {
        foreach (IBXListener listener in _listeners.ToArray())
        {
            call(listener);
        }
    }

    #endregion

    #region Interstitials and rewarded ads

    public void EnterGame()
    {
        Notify(l => l.onAdLoadClosed());
    }

    public void OnWin()
    {
        Notify(l => l.onAdWinClosed());
    }

    public void OnLose()
    {
        Notify(l => l.onAdLoseClosed());
    }

    public void ExitGame()
    {
        Notify(l => l.onAdExitClosed());
    }

    public bool IsRewardedAdAvailableToShow()
    {
        return false;
    }

    /// <summary>
    /// No rewarded ad can be shown, so it closes at once as not watched.
    /// </summary>
    public void ShowRewardedAd(string placement)
    {
        Notify(l => l.onAdRewardedClosed(false));
    }

    public void SetAdReward(int reward)
    {
        _adReward = reward;
    }

    public int GetAdReward()
    {
        return _adReward;
    }

    #endregion

    #region Banner and ads switch

    public void SetBannerPosition(int position)
    {
        _bannerRequested = true;
    }

    /// <summary>
    /// The banner shows only while ads are on and a position was asked for.
    /// </summary>
    public bool IsBannerShowing()
    {
        return _adsEnabled && _bannerRequested;
    }

    public bool IsAdsEnabled()
    {
        return _adsEnabled;
    }

    /// <summary>
    /// Called once the remove-ads purchase is known; ads stay off from then on.
    /// </summary>
    public void OnPurchaseCompleted()
    {
        _adsEnabled = false;
    }

    #endregion

    #region Remote settings and language

    public int GetIntProperty(string key, int defaultValue)
    {
        return defaultValue;
    }

    public string GetStringProperty(string key, string defaultValue)
    {
        return defaultValue;
    }

    public string GetLanguageValue(string key)
    {
        return BxNativeLanguage.Instance.GetLanguageValue(key);
    }

    #endregion

    #region Consent

    public bool isConsentAccepted()
    {
        return _consentAccepted;
    }

    /// <summary>
    /// Withdraws consent and tells the listeners it changed to false and that the app must
    /// restart.
    /// </summary>
    public void RevokeConsent()
    {
        _consentAccepted = false;
        Notify(l => l.onConsentResult(true, false, true));
    }

    #endregion

    #region Rating, sharing and app

    /// <summary>
    /// 1 (the full rate screen) until the player has rated, 0 after.
    /// </summary>
    public int IsRateAvailable()
    {
        return _rated ? 0 : 1;
    }

    public void Rate(string url)
    {
        _rated = true;
        UnityEngine.Debug.Log("IxviRo.Rate: " + url);
    }

    public bool HasRated()
    {
        return _rated;
    }

    public void SendFeedback()
    {
        UnityEngine.Debug.Log("IxviRo.SendFeedback");
    }

    public void Share(string title, string text)
    {
        UnityEngine.Debug.Log("IxviRo.Share: " + title + " | " + text);
    }

    public void restartApp()
    {
        UnityEngine.Debug.Log("IxviRo.restartApp");
    }

    public void OnApplicationExit()
    {
        UnityEngine.Debug.Log("IxviRo.OnApplicationExit");
    }

    public void SaveEvent(string category, string action, string label, string value)
    {
        UnityEngine.Debug.Log("IxviRo.SaveEvent: " + category + " | " + action + " | " + label + " | " + value);
    }

    #endregion
}
