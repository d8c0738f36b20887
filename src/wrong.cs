using UnityEngine;

/// <summary>
/// Shows which booster could not be bought on the booster selection screen.
/// </summary>
public class wrong : MonoBehaviour
{
    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private AnimationClip ammoClip;
    [SerializeField]
    private AnimationClip healthClip;

    /// <summary>
    /// 1 plays the ammo booster clip, 2 the health booster clip; other values play nothing.
    /// </summary>
    public void PlayWrongAnim(int booster)
    {
        AnimationClip clip = null;
        switch (booster)
        {
            case 1:
                clip = ammoClip;
                break;
            case 2:
                clip = healthClip;
                break;
        }

        if (clip != null)
        {
            // Restarts the clip if it is still playing from an earlier refusal.
            _animation.Stop();
            _animation.Play(clip.name);
        }
    }
}
