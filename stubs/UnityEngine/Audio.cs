// Stand-in for Unity's engine (UnityEngine, UnityEngine.Audio): AudioSource keeping play state in game time; no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float _volume = 1f, startedAt;
        bool playing, paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }

        /// <summary>True from Play until Stop, or until a non-looping clip's length has passed.</summary>
        public bool isPlaying =>
            playing && !paused && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false;
            startedAt = Time.realtimeSinceStartup;
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = playing;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}

namespace UnityEngine.Audio { }
