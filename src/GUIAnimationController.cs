using System.Collections;
using UnityEngine;

/// <summary>
/// Base for all GUI animations.
/// </summary>
public abstract class GUIAnimationController : MonoBehaviour
{
    /// <summary>
    /// Both take the duration in seconds and run as coroutines.
    /// </summary>
    public abstract IEnumerator FadeOutCoroutine(float time);

    public abstract IEnumerator FadeInCoroutine(float time);
}
