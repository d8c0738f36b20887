/*
 * Tints a set of sprite and mesh renderers toward a press color and back, fading each way over a
 * short time measured in unscaled seconds. Init runs from Awake and stores each renderer's
 * starting color in arrays that match the renderer arrays index for index. The fade coroutines and
 * ResetColor read those stored colors, so Init must run before any fade. OnButtonDown and
 * OnButtonUp each stop the running fade before starting the opposite one, so one coroutine drives
 * the colors at a time. InitColors replaces both the live colors and the stored starting colors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] spriteRenderers = null;
    [SerializeField] private MeshRenderer[] meshRenderers = null;
    [SerializeField] private Color downColor = Color.gray;
    private Color[] startSpriteColors;
    private Color[] startMeshColors;
    private bool _pressedDown = false;
    private Coroutine currentCoroutine;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // An empty serialized array falls back to every renderer in the children, inactive ones
        // included. The start-color arrays are then sized from whichever array is finally used.
        if (spriteRenderers.Length < 1)
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        if (meshRenderers.Length < 1)
            meshRenderers = GetComponentsInChildren<MeshRenderer>(true);

        startSpriteColors = new Color[spriteRenderers.Length];
        startMeshColors = new Color[meshRenderers.Length];

        for (int i = 0; i < spriteRenderers.Length; i++)
            startSpriteColors[i] = spriteRenderers[i].color;

        for (int i = 0; i < meshRenderers.Length; i++)
            startMeshColors[i] = meshRenderers[i].material.color;

        _pressedDown = false;
    }

    public void InitColors(Color color)
    {
        if (spriteRenderers == null)
            return;
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].color = color;
            // The stored start color is changed as well, so later release fades and resets return
            // to this color instead of the one captured in Init.
            startSpriteColors[i] = color;
        }

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].material.color = color;
            startMeshColors[i] = color;
        }
    }

    private void OnDisable()
    {
        // Once a fade has been started, disabling snaps the renderers back to the stored start
        // colors, so no partial tint is left on the renderers.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
            ResetColor();
        }
    }

    void OnButtonDown()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);

        currentCoroutine = StartCoroutine(ChangeColorCoroutine(0.1f));
    }

    void OnButtonUp()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);
        currentCoroutine = StartCoroutine(ResetColorCoroutine(0.1f));
    }

    IEnumerator ChangeColorCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        // The percent is updated after the yield, so the first frame draws 0. With time 0.1 and
        // 0.016 s frames it steps 0, 0.16 … 0.96 and then stops at 1.12, so the last color drawn
        // is at 0.96; unlike the reset fade, no exact downColor write follows.
        while (percent <= 1.0f)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
                spriteRenderers[i].color = Color.Lerp(startSpriteColors[i], downColor, percent);

            for (int i = 0; i < meshRenderers.Length; i++)
                meshRenderers[i].material.color = Color.Lerp(startMeshColors[i], downColor, percent);

            yield return null;
            // Unscaled time keeps the fade at normal speed when Time.timeScale is 0 or changed.
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;
        }
        yield break;
    }

    void ResetColor()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
            spriteRenderers[i].color = startSpriteColors[i];

        for (int i = 0; i < meshRenderers.Length; i++)
            meshRenderers[i].material.color = startMeshColors[i];
    }

    IEnumerator ResetColorCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        while (percent <= 1.0f)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
                spriteRenderers[i].color = Color.Lerp(downColor, startSpriteColors[i], percent);

            for (int i = 0; i < meshRenderers.Length; i++)
                meshRenderers[i].material.color = Color.Lerp(downColor, startMeshColors[i], percent);

            yield return null;
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;
        }

        // The loop's last drawn step is below 1, so the start colors are written once more to land
        // on them exactly.
        for (int i = 0; i < spriteRenderers.Length; i++)
            spriteRenderers[i].color = startSpriteColors[i];

        for (int i = 0; i < meshRenderers.Length; i++)
            meshRenderers[i].material.color = startMeshColors[i];

        _pressedDown = false;
        yield break;
    }
}
