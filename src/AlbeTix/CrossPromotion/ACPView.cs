using System;
using UnityEngine;

namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// Base of the on-screen cross-promotion views. CrossPromotionManager keeps one prefab per
    /// adType, instantiates it and listens to adClosed. On its start the view asks the manager for
    /// an ad of its type and shows that ad's image; with none it stays empty.
    /// </summary>
    public abstract class ACPView : MonoBehaviour
    {
        public event Action adClosed;

        [SerializeField]
        private SpriteRenderer m_Image;

        public abstract AdType adType { get; }

        private void Start()
        {
            CrossPromotionManager.Instance.GetNextAd(adType, Show);
        }

        /// <summary>
        /// A held request is answered when a download ends, whether it succeeded or not, and maybe
        /// after this view is gone.
        /// </summary>
        private void Show(CrossPromotionAd ad)
        {
            if (this != null && ad != null && ad.isAvailable)
            {
                ad.isShowed = true;
                m_Image.sprite = ad.sprite;
            }
        }

        /// <summary>
        /// A tap on the image opens the link of the ad it shows.
        /// </summary>
        private void ImageOnClick()
        {
            CrossPromotionAd ad = CrossPromotionManager.Instance.GetAdsList(adType).Find(x => x.isShowed && x.sprite == m_Image.sprite);
            if (ad != null)
            {
                CrossPromotionManager.Instance.AdOnClick(ad);
            }
        }

        /// <summary>
        /// Tells the listeners the view is closed, then removes it.
        /// </summary>
        protected void Close()
        {
            if (adClosed != null)
            {
                adClosed();
            }
            DestroySelf();
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
