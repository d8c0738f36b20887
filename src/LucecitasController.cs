/*
 * Flickers a sprite light by fading its alpha in a loop inside a coroutine started from Start. A
 * cycle fades from the start colour down to transparent over a random time between minTime and
 * maxTime. The light then turns broken with chance failtureRate, or fades back up if it stays
 * whole. A broken light blinks in 0.05-second steps for a random spell and then waits one cycle
 * time. Because nothing clears the flag, it blinks like this on every later cycle.
 */
using UnityEngine;
using System.Collections;

public class LucecitasController : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    private Color startColor;
    private Color endColor;
    public bool broken;
    public bool enabled = true;
    public float startAlpha = 0.1f;
    public float minTime = 1;
    public float maxTime = 3;
    public float failtureRate = 0.1F;
    public float maxFailtureTime = 0.5f;
    public float minFailtureTime = 0.5f;

    void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();

        startColor = spriteRenderer.color;
        if (!broken) {
            // Broken lights shine at half the start alpha, so 0.1 becomes 0.05.
            startColor.a = startAlpha;
        } else {
            startColor.a = startAlpha * 0.5f;
        }

        endColor = startColor;
        endColor.a = 0;
        spriteRenderer.color = endColor;
        StartCoroutine(FadeLightCoroutine(Random.Range(minTime,maxTime)));
    }

    IEnumerator FadeLightCoroutine(float time) {
        // Starting elapsed at a random point means the first fade begins partway through, so
        // lights started together fall out of step.
        float elapsed = Random.Range(0, time);
        float percent = 0;

        while(enabled) {
            if(!broken) {
                while(percent < 1) {
                    spriteRenderer.color = Color.Lerp(startColor, endColor, percent);
                    yield return null;
                    elapsed += Time.deltaTime;
                    percent = Mathf.Clamp01(elapsed / time);
                }
                elapsed = 0;
                percent = 0;

                broken = Random.value <= failtureRate;
                if (broken) {
                    startColor.a = startAlpha * 0.5f;
                }
            }

            if (broken) {
                float startTime = Time.time;
                float failtureTime = Random.Range(minFailtureTime, maxFailtureTime);
                while (elapsed <= failtureTime) {
                    spriteRenderer.color = startColor;
                    yield return new WaitForSeconds(0.05f);
                    spriteRenderer.color = endColor;
                    yield return new WaitForSeconds(0.05f);
                    // Adds the real time spent in each on-off pass, about 0.1 s, until
                    // failtureTime is passed; with both failure times at 0.5, that is about five
                    // or six blinks.
                    elapsed += Time.time - startTime;
                    startTime = Time.time;
                }
                yield return new WaitForSeconds(time);
                elapsed = 0;
                percent = 0;
            }

            if (!broken) {
                while (percent < 1) {
                    spriteRenderer.color = Color.Lerp(endColor, startColor, percent);
                    yield return null;
                    elapsed += Time.deltaTime;
                    percent = Mathf.Clamp01(elapsed / time);
                }

                elapsed = 0;
                percent = 0;
            }
        }
    }
    // Update is called once per frame
    void Update () {

    }
}
