using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Esta clase es la accesible a los sonidos globales del juego, no es necesario asociarla con ningún elemento del juego ya que se
/// acceden de forma estática a través de las propiedades de la clase.
/// </summary>
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Cached by the instance getter on first access, never set in Awake.
    /// </summary>
    private static AudioController _instance;

    /// <summary>
    /// Si el proyecto necesita diferentes audio sources que se puedan controlar desde las propiedades estáticas
    /// se pueden declarar y recuperar de igual manera que en esta clase
    /// </summary>
    private AudioSource _musicSource;
	
	/// <summary>
	/// Music playlist
	/// </summary>
	[SerializeField]
    private AudioClip[] _musicClips;

	/// <summary>
	/// True, start playing random music
	/// </summary>
	public bool _playRandomMusic;
	
    private AudioSource _sfxSource;

	/// <summary>
	///  This is used to control the pitch and volume of the Combo Sound
	///  Important used for check again the proper playe, because it's a loop sound
	/// </summary>
	[SerializeField]
    private AudioSource _comboSource;

	/// <summary>
	/// Sound Effects List
	/// </summary>
    [SerializeField]
    private AudioClip[] _audioClips;
	
	/// <summary>
	/// Small Crashes Sound List
	/// </summary>
	[SerializeField]
    private AudioClip[] _smallCrashClips;
	
	/// <summary>
	/// Big Crashes Sound List
	/// </summary>
	[SerializeField]
    private AudioClip[] _bigCrashClips;

    #region New SoundFX

	/// <summary>
	///  This array contains SFectset, like Sidebump,Offroad, Explosion SFXEffects
	/// </summary>
    [SerializeField]
    public AudioClip[] _SFX;
	
    #endregion    

    private AudioListener _audioListener;

    /// <summary>
    /// AudioController instance
    /// </summary>
    public static AudioController instance
    {
        get
        {
            if (_instance == null)
            {
                // The scene search runs only while nothing is cached. With no AudioController in
                // the scene the getter returns null.
                _instance = FindObjectOfType<AudioController>();
            }

            return _instance;
        }
	}

    private void Update()
	{
		// Inspector toggle: setting it true plays one random track on the next frame, then clears
		// itself so it fires once.
		if(_playRandomMusic)
		{
			PlayRandomMusic();
			_playRandomMusic = false;
		}
	}
    
    public void Awake()
    {
		// Both sources are added at runtime, so Awake must run before Start or any Play call uses
		// them.
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		// Music ignores AudioListener.volume, so the sound setting in Start mutes effects without
		// muting music. Music has its own volume setting.
		_musicSource.ignoreListenerVolume = true;
        _sfxSource = gameObject.AddComponent<AudioSource>();
    }
	

    private void Start()
    {
        AudioListener.volume = Configuration.Instance.getSound() ? 1 : 0;
        instance.music.volume = Configuration.Instance.getMusic() ? 1 : 0;
    }

    /// <summary>
    /// Getters
    /// </summary>
    public AudioSource music
    {
        get { return _musicSource; }
    }
    
    public AudioSource sfx
    {
        get { return _sfxSource; }
    }

	/// <summary>
	/// Stop playing music
	/// </summary>
	public void StopMusic()
	{
        _musicSource.Stop();
	}

	/// <summary>
	/// Play music track chosen randomly
	/// </summary>
	public void PlayRandomMusic()
	{
		_musicSource.Stop();
		// Random.Range with ints excludes the max, giving an index from 0 to Length-1. An empty
		// playlist throws here.
		_musicSource.clip = _musicClips[Random.Range(0, _musicClips.Length)];
		_musicSource.Play();
    }

    /// <summary>
    /// Play music Especific
    /// </summary>
    public void PlayGameMusic()
    {
        // Slot 1 is game music, 0 menu and 2 store, so the playlist needs at least three clips.
        // Returning when the clip is already set keeps the track from restarting.
        if (_musicSource.clip == _musicClips[1])
            return;

        _musicSource.Stop();
        _musicSource.clip = _musicClips[1];
        _musicSource.Play();
    }

    public void PlayMenuMusic()
    {
        if (_musicSource.clip == _musicClips[0])
            return;

        _musicSource.Stop();
        _musicSource.clip = _musicClips[0];
        _musicSource.Play();
    }

    public void PlayStoreMusic()
    {
        if (_musicSource.clip == _musicClips[2])
            return;

        _musicSource.Stop();
        _musicSource.clip = _musicClips[2];
        _musicSource.Play();
    }

    /// <summary>
    /// Play Big Crash Sound;
    /// </summary>
    /// <param name="position">Position of the Object that made this Sound</param>
    public void PlayBigCrash(Vector3 position)
    {
        // Both sources share this GameObject's transform, so this moves the whole AudioController
        // object.
        _sfxSource.transform.position = position;
        _sfxSource.PlayOneShot(_bigCrashClips[Random.Range(0, _bigCrashClips.Length)]);
    }

    /// <summary>
    /// Play Small Crash Sound;
    /// </summary>
    /// <param name="position">Position of the Object that made this Sound</param>
    public void PlaySmallCrash(Vector3 position)
    {
        _sfxSource.transform.position = position;
        _sfxSource.PlayOneShot(_smallCrashClips[Random.Range(0, _smallCrashClips.Length)]);
    }

    /// <summary>
    /// Play Button Sound
    /// </summary>
    public void PlayButtonSound()
    {
        _sfxSource.PlayOneShot(_audioClips[1]);
    }
    
    /// <summary>
    /// Play Wrong Sound when the driver try pick up a weapon and don't have money
    /// </summary>
    public void PlayWrongSound()
    {
        _sfxSource.PlayOneShot(_audioClips[2]);
    }

    /// <summary>
    /// Play Combo Finish Sound with the SFX_Swap
    /// </summary>
    public void PlayComboFinishSound()
    {
        _sfxSource.PlayOneShot(_audioClips[0]);
    }

    /// <summary>
    /// Play Combo Sound, this is a loop sound.
    /// </summary>
    /// <param name="pitch">Increase the pitch every time it's played for an Important effect</param>
    /// <param name="volume">Increase the volume every time it's played for an Important effect</param>
    public void PlayComboSound(float pitch, float volume)
    {
        _comboSource.volume = volume;
        _comboSource.pitch = pitch;
        // Unlike PlayOneShot, Play restarts the single combo source, so a new call cuts off the
        // previous one.
        _comboSource.Play();
    }

    public void PlaySmallCrash(Vector3 position, float volume)
    {
        _sfxSource.transform.position = position;
        _sfxSource.PlayOneShot(_smallCrashClips[Random.Range(0, _smallCrashClips.Length)], volume);
    }

    public void PlayExplosion(Vector3 position)
    {
        _sfxSource.transform.position = position;
        // _SFX slot 0 is the explosion and slot 1 the gift box.
        _sfxSource.PlayOneShot(_SFX[0]);
    }

    public void PlayGiftBox()
    {
        _sfxSource.PlayOneShot(_SFX[1]);
    }
}
