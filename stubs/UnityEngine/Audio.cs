// Stand-in for Unity's audio: plain holders; Play and Stop set their state, nothing is heard.
namespace UnityEngine
{
    /// <summary>Missing art: a clip of length 0 unless a test or the host gives it one.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>The last clip given to PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
