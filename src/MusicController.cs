/*
 * Plays the menu and match music on one object kept across scene loads. Its source ignores
 * listener volume, so it is muted only through its own volume, which Start sets to zero when music
 * is off in the settings.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	[SerializeField]
	private AudioClip MenuMusic;

	[SerializeField]
	private AudioClip[] IngameMusic;

	private int indiceIngameMusic;
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		audio.ignoreListenerVolume = true;

		indiceIngameMusic = 0;

		setMenuMusic ();
		if(! Configuration.Instance.getMusic())
			audio.volume = 0f;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void setInGameMusic()
	{
		// Tracks rotate in order and wrap: with 3 clips, calls play 0, 1, 2, 0.
		audio.clip = IngameMusic [indiceIngameMusic];
		audio.Play ();
		indiceIngameMusic++;
		
		if (indiceIngameMusic == IngameMusic.Length) {
			indiceIngameMusic = 0;
		}
	}
	
	public void setMenuMusic()
	{
		audio.clip = MenuMusic;
		audio.Play ();
	}


}
