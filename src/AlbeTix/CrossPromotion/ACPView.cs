using System;
using UnityEngine;

namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// Base of the on-screen cross-promotion views. CrossPromotionManager keeps one prefab per
    /// adType, instantiates it and listens to adClosed.
    /// </summary>
    public abstract class ACPView : MonoBehaviour
    {
        public event Action adClosed;

        public abstract AdType adType { get; }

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
