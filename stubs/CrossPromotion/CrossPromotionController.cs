// Stand-in for the bubble cross-promotion SDK's controller (global, as AdBubbleEventHandler uses it).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the bubbles in play and their counts, which AdBubbleEventHandler updates itself. The
/// background, the next ad and the popup are the SDK's visuals; there are none here.
/// </summary>
public class CrossPromotionController : MonoBehaviour
{
    public List<BubbleController> activeBubbles = new List<BubbleController>();
    public int activeBubbleCount;
    public int bubbleCount;

    /// <summary>
    /// Called when the last active bubble is popped.
    /// </summary>
    public void OnBackgroundRelease()
    {
    }

    /// <summary>
    /// Asked after a bubble is grabbed, to bring the next ad in after the delay. No ads are
    /// available, so none comes.
    /// </summary>
    public void GetNextAd(float delay)
    {
    }

    public void CheckPopup()
    {
    }
}
