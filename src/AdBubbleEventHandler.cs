/*
 * Handles input for one cross-promotion ad bubble and keeps the parent CrossPromotionController's
 * bubble list and counters in step with it. The first OnPointerDown launches the bubble, registers
 * it with the controller, requests the next ad and undocks the bubble 0.3 real seconds later
 * through GetNext. OnPointerHold steers the bubble toward the pointer. OnClick on an undocked
 * bubble pops it, unregisters it, and one real second later opens the bubble's url and destroys
 * this GameObject. The delays count unscaled time, so a zero Time.timeScale does not stall them.
 */
using UnityEngine;
using System.Collections;

public class AdBubbleEventHandler : MonoBehaviour
{
    public string url;
    private BubbleController _bubble;

    private BubbleController bubble
    {
        get
        {
            if (!_bubble)
                _bubble = GetComponent<BubbleController>();
            return _bubble;
        }
    }

    /// <summary>
    /// Makes OnPointerDown's launch and registration happen only once per bubble.
    /// </summary>
    private bool clicked = false;
    void Awake()
    {
        clicked = false;
    }

    Vector3 lastPoint;

    public void OnPointerUp()
    {

    }

    public void OnClick()
    {
        if (!bubble.docked)
        {
            StartCoroutine(WaitRealSeconds(1f, "OpenURL"));
            StartCoroutine(WaitRealSeconds(1f, "DestroySelf"));

            bubble.GetComponent<Animator>().SetInteger("state", 2);
            bubble.popped = true;
            var pController = transform.parent.GetComponent<CrossPromotionController>();
            pController.activeBubbles.Remove(bubble);
            pController.activeBubbleCount--;
            if (pController.activeBubbleCount <= 0)
            {
                pController.OnBackgroundRelease();
            }
        }
    }

    public void OnPointerDown()
    {
        if (!clicked)
        {
            // Negating localPosition aims the push at the parent's origin, with random jitter
            // added. With localPosition (3,1,0), zero jitter and scale 1, the impulse is
            // (-1.8,-0.6,0).
            Vector3 impulse = (-transform.localPosition + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0)) * .6f * bubble.transform.lossyScale.x;
            impulse.z = 0;
            bubble.physicsObject.velocity = impulse;
            bubble._velocity = impulse;
            var pController = transform.parent.GetComponent<CrossPromotionController>();

            pController.bubbleCount++;
            pController.activeBubbleCount++;
            pController.activeBubbles.Add(bubble);

            pController.GetNextAd(1f);
            pController.CheckPopup();

            bubble.ZoomBubble();

            bubble.GetComponent<Animator>().SetInteger("state", 1);
            StartCoroutine(WaitRealSeconds(.3f, "GetNext"));

            clicked = true;
        }
    }

    void OpenURL()
    {
        Magic.Wand.OpenGmg(bubble.url);
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Counts Time.unscaledDeltaTime frame by frame, then runs the named method through Invoke. An
    /// empty name only waits.
    /// </summary>
    private IEnumerator WaitRealSeconds(float seconds, string invokeOnFinish = "")
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }
        if (invokeOnFinish != "")
            Invoke(invokeOnFinish, 0);
    }

    public void GetNext()
    {
        // Copies the current physics velocity into _velocity, so the bubble keeps its speed once
        // it is no longer docked.
        bubble._velocity = bubble.physicsObject.velocity;
        bubble.docked = false;
        Debug.Log(bubble._velocity.magnitude);
        bubble._rotate = true;
    }

    public void OnPointerHold(Vector3 worldPoint)
    {


        Vector3 moveTo = worldPoint;
        moveTo.z = bubble.transform.position.z;
        // The speed grows with distance. A target 1 unit away gives 2 units per second toward it.
        Vector3 vel = (moveTo - bubble.transform.position) * 2;
        vel.z = 0;
        if (bubble.docked)
        {

            bubble.physicsObject.velocity = vel;
        }
        else
        {
		
            bubble._velocity = vel;
        }
    }
}
