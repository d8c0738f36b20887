/*
 * Keeps one scene-wide instance that holds a list of cross-promotion ads, starts their image
 * downloads and hands out ads to show. Initialize must run before the queries are useful: it
 * stores the proxy, appends the ads, starts downloads for ads not yet available and reads the
 * interstitial cap from the proxy. When a download finishes, DownloadNextAd scans for ads added
 * since the last scan and answers a parked GetNextAd request of the matching type. InstantiateAd
 * picks either an interstitial or the default type, clones the matching view prefab and tracks it
 * as the current view. DestroyAd and CloseAdShown act on that view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace AlbeTix.CrossPromotion
{
    public class CrossPromotionManager : MonoBehaviour
    {
        public delegate void OnAdClicked(CrossPromotionAd crossPromotionAd);
        public delegate void OnGetNextAd(CrossPromotionAd crossPromotionAd);

        /// <summary>
        /// Set by the first instance to wake. Later instances destroy their own game object, and
        /// the field is cleared only when the first instance is destroyed.
        /// </summary>
        private static CrossPromotionManager _Instance = null;

        public static CrossPromotionManager Instance { get { return _Instance; } }

        public OnAdClicked onAdClicked;
        [SerializeField]
        private bool m_DontDestroyOnLoad = false;
        [SerializeField]
        private List<ACPView> m_aCPViews;

        private List<CrossPromotionAd> m_AdsList = new List<CrossPromotionAd>();
        private bool m_IsInitialized;
        /// <summary>
        /// Holds one pending request from GetNextAd, with its type in m_AdTypeNextAd. A later
        /// request replaces an earlier one, and the request is cleared after it fires once.
        /// </summary>
        private OnGetNextAd m_OnGetNextAdCallback;
        private AdType m_AdTypeNextAd;
        /// <summary>
        /// Upper limit used by GetAdTypeToShow. It defaults to 1 and is overwritten from the proxy
        /// in Initialize.
        /// </summary>
        private int m_NumberInterstitialToShow = 1;
        /// <summary>
        /// Fires for every finished download, unlike the one-shot pending request.
        /// </summary>
        public OnGetNextAd onGetNextAd;

        public bool isInitialized
        {
            get { return m_IsInitialized; }
        }

        public int adsDownloaded
        {
            // Counts downloaded ads of every type.
            get { return m_AdsList.Where(x => x.isAvailable).Count(); }
        }

        private ICrossPromotionProxy m_Proxy;

        public ICrossPromotionProxy proxy
        {
            get { return m_Proxy; }
        }

        [SerializeField]
        private AdType m_AdTypeDefault = AdType.Interstitial;

        public AdType adType
        {
            get { return m_AdTypeDefault; }
        }

        private ACPView m_CurrentAcpView = null;
        /// <summary>
        /// Raised only by GetNextAd when it hands out an interstitial, and compared with
        /// m_NumberInterstitialToShow.
        /// </summary>
        private int m_interstitialShown = 0;

        private void Awake()
        {
            if (_Instance == null)
            {
                _Instance = this;

                if (m_DontDestroyOnLoad)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (_Instance == this)
            {
                _Instance = null;
            }
        }

        /// <summary>
        /// Appends rather than replaces, so a second call keeps the earlier ads. The proxy must be
        /// non-null because GetIntProperty is called on it.
        /// </summary>
        public void Initialize( List<CrossPromotionAd> adsList, ICrossPromotionProxy proxy )
        {
            m_Proxy = proxy;
            m_AdsList.AddRange(adsList);
            TryDownloadAdNotAvailable();
            m_IsInitialized = true;
            m_NumberInterstitialToShow = proxy.GetIntProperty("crosspromotion_number_insterstitial_to_show", m_NumberInterstitialToShow);
        }

        private int m_LastAdTryDownload = 0;

        /// <summary>
        /// Starts a download coroutine for each non-null ad that is not yet available, from the
        /// saved index onward, with DownloadNextAd as the completion callback.
        /// </summary>
        private void TryDownloadAdNotAvailable()
        {
            if (m_LastAdTryDownload < m_AdsList.Count)
            {
                for (int i = m_LastAdTryDownload; i < m_AdsList.Count; i++)
                {
                    var crossPromotionAd = m_AdsList[i];
                    if (crossPromotionAd != null && !crossPromotionAd.isAvailable)
                    {
                        StartCoroutine(crossPromotionAd.DownloadImage(DownloadNextAd));

                        // Records the index after the last ad whose download was started, and the
                        // next scan begins there, so each ad is asked for once. With five ads where
                        // only index 3 needed a download, the next scan begins at 4.
                        m_LastAdTryDownload = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// The parked request fires only when its requested type matches the finished ad's type.
        /// </summary>
        private void DownloadNextAd(CrossPromotionAd crossPromotionAd)
        {
            TryDownloadAdNotAvailable();

            if (m_OnGetNextAdCallback != null && m_AdTypeNextAd == crossPromotionAd.adType)
            {
                m_OnGetNextAdCallback.Invoke(crossPromotionAd);
                m_OnGetNextAdCallback = null;
            }
            if (onGetNextAd != null)
            {
                onGetNextAd(crossPromotionAd);
            }
        }

        public void GetNextAd(AdType adType, OnGetNextAd onGetNextAd)
        {
            // Interstitials are picked at random from every downloaded ad of that type, shown or
            // not. Other types take the first ad that is available and not yet shown.
            var ad = GetAdAvailableToShow(adType, adType == AdType.Interstitial );
            if (ad != null)
            {
                onGetNextAd.Invoke(ad);
                if (ad.adType == AdType.Interstitial)
                {
                    m_interstitialShown++;
                }
            }
            else
            {
                // When nothing of this type can be shown yet but some ads are still downloading,
                // the callback is parked and gets its ad later from DownloadNextAd. Otherwise it
                // receives null straight away.
                if (HasAdNotDownloaded(adType))
                {
                    m_OnGetNextAdCallback = onGetNextAd;
                    m_AdTypeNextAd = adType;
                }
                else
                {
                    if (onGetNextAd != null)
                    {
                        onGetNextAd.Invoke(null);
                    }
                }
            }
        }

        /// <summary>
        /// GetAdsList builds a new list, but it holds the same ad objects, so clearing isShowed
        /// affects the stored ads and lets the non-random pick start again.
        /// </summary>
        public void RestartAdShowed(AdType adType)
        {
            List<CrossPromotionAd> list = GetAdsList(adType);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                list[i].isShowed = false;
            }
        }

        private CrossPromotionAd GetAdAvailableToShow(AdType adType, bool random)
        {
            if (random)
            {
                var list = GetAdsListAvailable(adType);
                // Integer Random.Range excludes its upper bound, so three ads give an index from 0
                // to 2. On an empty list the index is 0 and ElementAtOrDefault returns null.
                return list.ElementAtOrDefault(UnityEngine.Random.Range(0, list.Count));
            }
            else
            {
                return GetAdsList(adType).Where(x => !x.isShowed && x.isAvailable).FirstOrDefault();
            }
        }

        public bool HasAdNotDownloaded(AdType adType)
        {
            return GetAdsList(adType).Where(x => !x.isAvailable).Count() > 0;
        }

        /// <summary>
        /// Ignores isShowed, while HasAdAvailable also requires the ad not to have been shown.
        /// </summary>
        public bool HasAnyAdAvailable(AdType adType)
        {
            return GetAdsList(adType).Where(x => x.isAvailable).Count() > 0;
        }

        public bool HasAdAvailable(AdType adType)
        {
            return GetAdsList(adType).Where(x => !x.isShowed && x.isAvailable).Count() > 0;
        }

        public bool HasAdAvailable()
        {
            return HasAdAvailable(m_AdTypeDefault);
        }

        public List<CrossPromotionAd> GetAdsList(AdType adType)
        {
            return m_AdsList.Where(x => x.adType == adType).ToList();
        }

        public List<CrossPromotionAd> GetAdsListAvailable(AdType adType)
        {
            return GetAdsList(adType).Where(x => x.isAvailable).ToList();
        }

        /// <summary>
        /// An interstitial is chosen only while fewer than the cap have been handed out, an unshown
        /// downloaded interstitial exists and the proxy reports that the last ad was not an
        /// interstitial. With a cap of 1 and one already handed out, the default type is returned.
        /// </summary>
        public AdType GetAdTypeToShow()
        {
            AdType adType = m_AdTypeDefault;
            if (m_interstitialShown < m_NumberInterstitialToShow && HasAdAvailable(AdType.Interstitial) && !proxy.IsShowAdsLastInterstitial())
            {
                adType = AdType.Interstitial;
            }
            return adType;
        }

        /// <summary>
        /// Returns null while a view is tracked. For an interstitial, the banner is hidden until
        /// the ad closes. The close handler removes itself so it runs only once, and it clears the
        /// current view before calling InstantiateAd again, because that call would otherwise
        /// return early.
        /// </summary>
        public ACPView InstantiateAd()
        {
            ACPView newAd = null;
            if (m_CurrentAcpView == null)
            {
                newAd = InstantiateAd(GetAdTypeToShow());
                if (newAd != null && newAd.adType == AdType.Interstitial)
                {
                    proxy.HideBanner();
                    // Declared before the lambda is assigned so that the lambda can refer to
                    // itself when it unsubscribes.
                    Action closeAd = null;
                    closeAd = delegate ()
                    {
                        newAd.adClosed -= closeAd;
                        m_CurrentAcpView = null;
                        proxy.ShowBanner();
                        InstantiateAd();
                    };
                    newAd.adClosed += closeAd;
                }
            }
            return newAd;
        }

        /// <summary>
        /// Clones the first prefab of the given type and makes the clone the current view,
        /// replacing the tracked reference.
        /// </summary>
        public ACPView InstantiateAd(AdType adType)
        {
            ACPView newAd = null;
            var adView = m_aCPViews.Find(x => x.adType == adType);
            if (adView != null)
            {
                newAd = Instantiate(adView);
                m_CurrentAcpView = newAd;
            }
            return newAd;
        }

        public void DestroyAd()
        {
            if (m_CurrentAcpView != null)
            {
                // The finally block clears the reference even if DestroySelf throws.
                try
                {
                    m_CurrentAcpView.DestroySelf();
                }
                finally
                {
                    m_CurrentAcpView = null;
                }
            }
        }

        public void AdOnClick(CrossPromotionAd crossPromotionAd)
        {
            // The link opens before any listener is notified.
            Application.OpenURL(crossPromotionAd.url);
            if (onAdClicked != null)
            {
                onAdClicked(crossPromotionAd);
            }
        }

        public bool ExistAdsShown()
        {
            if (m_CurrentAcpView != null && m_CurrentAcpView.adType != AdType.None)
            {
                // A bubble view with no active bubbles counts as not shown, and a view of type
                // None never counts.
                if (m_CurrentAcpView.adType == AdType.Bubble && ((BubbleCPView)m_CurrentAcpView).activeBubbles.Count == 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        public void CloseAdShown()
        {
            if (m_CurrentAcpView != null && m_CurrentAcpView.adType != AdType.None)
            {
                // Interstitials close through their close-button handler and bubbles through a
                // background touch; other types are left open.
                if (m_CurrentAcpView.adType == AdType.Interstitial)
                {
                    var view = (InterstitialCPView)m_CurrentAcpView;
                    view.OnCloseClicked();
                }
                else if (m_CurrentAcpView.adType == AdType.Bubble)
                {
                    var view = (BubbleCPView)m_CurrentAcpView;
                    view.OnBackgroundTouch();
                }
            }
        }
    }
}
