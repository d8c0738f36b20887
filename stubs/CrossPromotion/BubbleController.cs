// Stand-in for the bubble cross-promotion SDK's bubble (global, as AdBubbleEventHandler uses it).
using UnityEngine;

/// <summary>
/// One promoted-app bubble. It starts docked; AdBubbleEventHandler launches, undocks and pops
/// it, moving it through the physics body while docked and through _velocity once free.
/// </summary>
public class BubbleController : MonoBehaviour
{
    public bool docked = true;
    public bool popped;
    public Rigidbody physicsObject;
    public Vector3 _velocity;
    public bool _rotate;
    public string url;

    /// <summary>
    /// The SDK's zoom-in animation when the bubble is grabbed; there is no rendering here.
    /// </summary>
    public void ZoomBubble()
    {
    }
}
