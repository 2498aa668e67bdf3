// Stand-in for Unity's engine (UnityEngine.Video): VideoPlayer that "plays" for `length` seconds of game time and then
// raises loopPointReached; nothing is shown. Ticked from EngineHost.OnFrame while playing.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        bool playing, ticking;
        float startedAt;

        /// <summary>Seconds; the placeholder clip lasts 3 seconds unless set.</summary>
        public double length { get; set; } = 3.0;
        public bool isPlaying => playing;
        public double time => playing ? Time.realtimeSinceStartup - startedAt : 0;

        public void Play()
        {
            if (playing) return;
            playing = true;
            startedAt = Time.realtimeSinceStartup;
            if (!ticking) { ticking = true; EngineHost.OnFrame += Tick; }
        }

        public void Stop() => playing = false;

        void Tick(float dt)
        {
            if (this == null || !playing) { ticking = false; EngineHost.OnFrame -= Tick; return; }
            if (!enabled || !gameObject.activeInHierarchy || time < length) return;
            playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
