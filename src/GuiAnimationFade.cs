/*
 * Fades gathered sprite and mesh renderers between their starting alpha and zero on unscaled time,
 * so fades run while the game is paused. Awake collects the renderers under each spriteParents
 * object, including inactive ones, and records every alpha once. Both coroutines lerp against
 * those recorded values by index, so list order and alphas stay paired. Fading out ends by
 * disabling child colliders, and fading in re-enables them first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI animation that fades the sprites and meshes of different panels in and out.
/// </summary>
public class GuiAnimationFade : GUIAnimationController
{
    [SerializeField]
    private GameObject[] spriteParents = null;

    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;

    [SerializeField]
    private List<MeshRenderer> meshRenderers;

    private float[] originalSpriteAlphas;
    private float[] originalMeshAlphas;

    /// <summary>
    /// Found renderers are appended to any already listed in the inspector. A renderer reachable
    /// from two parents is added twice.
    /// </summary>
    private void Awake()
    {
        foreach (GameObject parent in spriteParents)
        {
            foreach (SpriteRenderer rend in parent.GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderers == null)
                {
                    spriteRenderers = new List<SpriteRenderer>();
                }

                spriteRenderers.Add(rend);
            }

            foreach (MeshRenderer rend in parent.GetComponentsInChildren<MeshRenderer>(true))
            {
                if (meshRenderers == null)
                {
                    meshRenderers = new List<MeshRenderer>();
                }

                meshRenderers.Add(rend);
            }
        }
        // Alphas are captured here, so a renderer that is already partly transparent fades in only
        // back to that transparency.
        originalSpriteAlphas = new float[spriteRenderers.Count];
        originalMeshAlphas = new float[meshRenderers.Count];

        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            originalSpriteAlphas[i] = spriteRenderers[i].color.a;
        }

        for (int i = 0; i < meshRenderers.Count; i++)
        {
            originalMeshAlphas[i] = meshRenderers[i].material.color.a;
        }
    }

    /// <summary>
    /// FadeOut Coroutine from <see cref="GUIAnimationController"/>.
    /// </summary>
    public override IEnumerator FadeOutCoroutine(float time)
    {
        // percent is elapsed/time; with time 0.5 and a 0.1 s frame it reaches 0.2, leaving 80% of
        // the original alpha. The last step can pass 1, which Mathf.Lerp clamps to full
        // transparency.
        float percent = 0;
        float elapsed = 0;

        while (percent < 1)
        {
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;

            for (int i = 0; i < spriteRenderers.Count; i++)
            {
                Color color = spriteRenderers[i].color;
                color.a = Mathf.Lerp(originalSpriteAlphas[i], 0, percent);
                spriteRenderers[i].color = color;
            }

            for (int i = 0; i < meshRenderers.Count; i++)
            {
                Color color = meshRenderers[i].material.color;
                color.a = Mathf.Lerp(originalMeshAlphas[i], 0, percent);
                meshRenderers[i].material.color = color;
            }

            yield return null;
        }

        // Colliders are turned off only after the fade completes, so the panel stays clickable
        // while it fades.
        Collider[] colliders = GetComponentsInChildren<Collider>(true);

        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// FadeIn Coroutine from <see cref="GUIAnimationController"/>.
    /// </summary>
    public override IEnumerator FadeInCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        // Colliders come back before the fade starts, so the panel takes input while still
        // transparent.
        Collider[] colliders = GetComponentsInChildren<Collider>(true);

        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        while (percent < 1)
        {
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;

            for (int i = 0; i < spriteRenderers.Count; i++)
            {
                Color color = spriteRenderers[i].color;
                color.a = Mathf.Lerp(0, originalSpriteAlphas[i], percent);
                spriteRenderers[i].color = color;
            }

            for (int i = 0; i < meshRenderers.Count; i++)
            {
                Color color = meshRenderers[i].material.color;
                color.a = Mathf.Lerp(0, originalMeshAlphas[i], percent);
                meshRenderers[i].material.color = color;
            }

            yield return null;
        }
    }
}
