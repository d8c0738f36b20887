using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// Cross-promotion shown as bubbles over the screen. The view counts as shown only while it has
    /// active bubbles.
    /// </summary>
    public class BubbleCPView : ACPView
    {
        private List<GameObject> m_ActiveBubbles = new List<GameObject>();

        public override AdType adType
        {
            get { return AdType.Bubble; }
        }

        public List<GameObject> activeBubbles
        {
            get { return m_ActiveBubbles; }
        }

        /// <summary>
        /// A touch outside the bubbles dismisses them and closes the view.
        /// </summary>
        public void OnBackgroundTouch()
        {
            m_ActiveBubbles.Clear();
            Close();
        }
    }
}
