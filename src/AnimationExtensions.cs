using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that play legacy Animation clips by stepping the clip time themselves, so they also
/// run while Time.timeScale is 0. Run them with StartCoroutine.
/// </summary>
public static class AnimationExtensions
{
    /// <summary>
    /// Plays the clip once from the start and calls onComplete at its end. With useTimeScale false
    /// the clip advances in unscaled time. onComplete is called at least one frame after the start,
    /// even for a clip of length 0, so a callback that plays again does not recurse.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        AnimationState state = animation[clipName];
        float length = state.length;
        float elapsed = 0f;

        animation.Play(clipName);
        state.time = 0f;
        animation.Sample();

        while (elapsed < length)
        {
            yield return null;
            elapsed += useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
            state.time = Mathf.Min(elapsed, length);
            animation.Sample();
        }

        yield return null;

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Plays the clip once from its end back to its start in unscaled time and calls onComplete
    /// at the start, at least one frame later.
    /// </summary>
    public static IEnumerator ReverseNonTimeScale(this Animation animation, AnimationClip clip, Action onComplete)
    {
        AnimationState state = animation[clip.name];
        float length = state.length;
        float remaining = length;

        animation.Play(clip.name);
        state.time = length;
        animation.Sample();

        while (remaining > 0f)
        {
            yield return null;
            remaining -= Time.unscaledDeltaTime;
            state.time = Mathf.Max(remaining, 0f);
            animation.Sample();
        }

        yield return null;

        if (onComplete != null)
        {
            onComplete();
        }
    }
}
