/*
 * Plays the Animation component's default clip in an endless loop, starting each new pass in a new
 * coroutine from the previous pass's completion callback.
 */
using UnityEngine;

public class PlayAnimNoTimeScale : MonoBehaviour
{
	public Animation animation
	{
		get
		{
			if(m_animation == null)
			{
				m_animation = GetComponent<Animation>();
			}

			return m_animation;
		}
	}
	private Animation m_animation;

	private void PlayLoop(Animation animation, AnimationClip clip)
	{
		StartCoroutine(AnimationExtensions.Play(animation, clip.name, false, delegate ()
		{
			PlayLoop(animation, clip);
		}));
	}

	private void Start()
	{
		PlayLoop(animation, animation.clip);
	}

}
