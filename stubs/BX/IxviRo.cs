// Stand-in for the BX/IxviRo ads, consent, rating and remote-settings SDK (global class), which also
// hosts the game's cross-promotion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AlbeTix.CrossPromotion;

/// <summary>
/// No network and no ad network: no ad is ever available, an interstitial asked for is reported
/// closed to every listener at once, a rewarded ad is reported as not watched, and remote
/// properties return the default the caller passes. Ads stay on until OnPurchaseCompleted. Each
/// CrossPromotionManager a loaded scene holds is handed the cross-promotion ads of the remote
/// settings, with this service as its proxy.
/// </summary>
public class IxviRo : ICrossPromotionProxy
{
    private static IxviRo _instance;

    private readonly List<IBXListener> _listeners = new List<IBXListener>();
    private bool _adsEnabled = true;
    private bool _bannerRequested;
    private bool _bannerHidden;
    private bool _consentAccepted = true;
    private bool _rated;
    private int _adReward;

    private IxviRo()
    {
        UnityEngine.Engine.levelLoaded += HandCrossPromotionAds;
    }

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
    /// The banner shows only while ads are on, a position was asked for and cross-promotion has
    /// not hidden it.
    /// </summary>
    public bool IsBannerShowing()
    {
        return _adsEnabled && _bannerRequested && !_bannerHidden;
    }

    public void HideBanner()
    {
        _bannerHidden = true;
    }

    public void ShowBanner()
    {
        _bannerHidden = false;
    }

    /// <summary>
    /// No ad is ever shown here, so the last one shown was no interstitial.
    /// </summary>
    public bool IsShowAdsLastInterstitial()
    {
        return false;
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

    #region Cross-promotion

    /// <summary>
    /// Hands a CrossPromotionManager that has no ads yet the ads of the remote settings:
    /// CrossPromotionAds.txt in the data folder, one ad a line with its type (Interstitial or
    /// Bubble), its link and its image address, separated by tabs; none when there is no file. In
    /// Unity the SDK's scripts and the game's build into one assembly; this stand-in is built
    /// apart from the game, so it reaches the manager and the ad by their names.
    /// </summary>
    private void HandCrossPromotionAds()
    {
        Type managerType = Type.GetType("AlbeTix.CrossPromotion.CrossPromotionManager, Game");
        object manager = managerType.GetProperty("Instance").GetValue(null);
        if (manager == null || (bool)managerType.GetProperty("isInitialized").GetValue(manager))
        {
            return;
        }
        Type adType = Type.GetType("AlbeTix.CrossPromotion.CrossPromotionAd, Game");
        var ads = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(adType));
        string path = Path.Combine(UnityEngine.Application.persistentDataPath, "CrossPromotionAds.txt");
        PropertyInfo kind = adType.GetProperty("adType");
        foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
        {
            string[] cells = line.Split('\t');
            object ad = Activator.CreateInstance(adType, cells[1], cells[2]);
            kind.SetValue(ad, Enum.Parse(kind.PropertyType, cells[0]));
            ads.Add(ad);
        }
        managerType.GetMethod("Initialize").Invoke(manager, new object[] { ads, this });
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
