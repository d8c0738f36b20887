// Stand-in for the BX ads SDK's listener interface (global, as the game implements it unqualified).

/// <summary>
/// Told when an interstitial or rewarded ad closes and when the consent answer changes.
/// </summary>
public interface IBXListener
{
    void onAdLoadClosed();

    void onAdWinClosed();

    void onAdLoseClosed();

    void onAdExitClosed();

    void onAdRewardedClosed(bool success);

    void onConsentResult(bool hasChanged, bool currentValue, bool restartApp);
}
