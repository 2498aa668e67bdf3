// Stand-in for Unity's engine (UnityEngine): ParticleSystem with play state and the module values the game sets; no
// particles are simulated, so no collision events occur.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
        }

        // Modules are views onto their system, as in Unity: setting a property on a copy changes the system.
        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        Vector3 shapeScale = Vector3.one;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        bool playing, paused;

        public ShapeModule shape => new ShapeModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;

        IEnumerable<ParticleSystem> Targets(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true) { foreach (var p in Targets(withChildren)) { p.playing = true; p.paused = false; } }
        public void Pause(bool withChildren = true) { foreach (var p in Targets(withChildren)) if (p.playing) p.paused = true; }
        /// <summary>
        /// stopBehavior is ignored, so both behaviors just clear the play and pause flags.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        { foreach (var p in Targets(withChildren)) { p.playing = false; p.paused = false; } }
        /// <summary>
        /// The body is empty, while Unity's Clear removes the system's live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> events) { events.Clear(); return 0; }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection, normal, velocity;
        public Component colliderComponent;
    }

    public class ParticleSystemRenderer : Renderer { }
}
