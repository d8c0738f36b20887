// Stand-in for the BX SDK's cross-promotion proxy interface: what CrossPromotionManager asks of the
// ad service that hosts it (IxviRo here).
namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// What CrossPromotionManager needs from the ad service that hosts it: remote settings, the
    /// last interstitial shown and the banner.
    /// </summary>
    public interface ICrossPromotionProxy
    {
        /// <summary>
        /// Returns defaultValue when the property is not set.
        /// </summary>
        int GetIntProperty(string name, int defaultValue);

        /// <summary>
        /// True when the last ad the service showed was an interstitial.
        /// </summary>
        bool IsShowAdsLastInterstitial();

        void HideBanner();

        void ShowBanner();
    }
}
