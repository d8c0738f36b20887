/*
 * Mutes all audio while a splash is up, polls until a Game object exists, then waits, hides the
 * splash text and fades its sprites out while audio climbs back to the configured levels. After
 * the fade the splash object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class DeleteSplash : MonoBehaviour {

	private bool fadeDestroy;
	[SerializeField] private SpriteRenderer[] spriteRenderers;
	private float theVolume;
	private float theMusicVolume;
	public float startFadeTime = 2f;
	public float fadeTime = 2f;
	// Use this for initialization
	void Start () {
		fadeDestroy = false;
		// Polls four times a second from the first frame; CancelInvoke stops the polling once a
		// Game is found, so StartDestroy is scheduled only once.
		InvokeRepeating ("CheckDestroy", 0, 0.25f);
		// We have to also mute other AudioListener because otherwise we would
		// hear all other music and sounds which are now not deleted
		AudioListener.volume = 0;
		AudioController.instance.music.volume = 0;
	}


	void CheckDestroy()
	{
		Game game = (Game)GameObject.FindObjectOfType(typeof(Game));
		if (game) {
			CancelInvoke();
			Invoke("StartDestroy", startFadeTime);
		}
	}

	void StartDestroy ()
	{
		GetComponentInChildren<TextMesh> ().transform.gameObject.SetActive (false);
		StartCoroutine (FadeSplashRoutine ());
		// music should be back to "normal"
		theVolume = (Configuration.Instance.getSound() == true) ? 1 : 0;
		theMusicVolume = (Configuration.Instance.getMusic() == true) ? 1 : 0;
		AudioController.instance.music.Stop();
		AudioController.instance.music.Play ();
	}

	IEnumerator FadeSplashRoutine()
	{
		float elapsed = 0f;
		float percent = 0f;
		Color[] colors = new Color[spriteRenderers.Length];
		for(int i = 0; i < spriteRenderers.Length; i++)
		{
			colors [i] = spriteRenderers [i].color;
		}
		while(percent <= 1)
		{
			for(int i = 0; i < spriteRenderers.Length; i++)
			{
				// The step passed to MoveTowards is the fraction done so far, so it starts at 0
				// and grows each frame; once it reaches 1 any remaining alpha or volume gap closes
				// in one step.
				colors [i].a = Mathf.MoveTowards (colors [i].a, 0, percent);
				spriteRenderers [i].color = colors[i];
			}
			AudioListener.volume = Mathf.MoveTowards (AudioListener.volume, theVolume, percent);
			AudioController.instance.music.volume = Mathf.MoveTowards (AudioController.instance.music.volume, theMusicVolume, percent);
			yield return null;
			elapsed += Time.deltaTime;
			// The loop exits when elapsed time exceeds fadeTime; with fadeTime 2 that is just past
			// two seconds.
			percent = elapsed / fadeTime;
		}

		Destroy (gameObject);
	}
}
