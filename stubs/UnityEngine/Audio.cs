// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine). No sound is made: a source "plays"
// its clip for the clip's length in simulated time, which is what the game reads back (isPlaying).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float seconds;

        public float length { get { return seconds; } }

        // (host's) A silent placeholder clip lasting that many seconds.
        public static AudioClip Create(string name, float seconds) { return new AudioClip { name = name, seconds = seconds }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        bool played;        // Play was called
        float playStart;    // Time.time when Play was last called

        public bool isPlaying { get { return played && clip != null && Time.time < playStart + clip.length; } }

        public void Play()
        {
            played = true;
            playStart = Time.time;
        }
    }

    // The game sets volume to 0 or 1 by its sound setting.
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
