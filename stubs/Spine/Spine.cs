// Stand-in for the Spine runtime (Spine): skeleton data as named animations with placeholder lengths and event
// times (no bones, no drawing) and an AnimationState whose tracks play them in time, raising Complete and Event.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
    }

    public class Animation
    {
        internal readonly float[] events;
        public Animation(string name, float duration, float[] events = null)
        {
            Name = name;
            Duration = duration;
            this.events = events ?? new float[0];
        }
        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public EventData Data { get; }
        public float Time { get; }
        public override string ToString() => Data.Name;
    }

    public class SkeletonData
    {
        public readonly ExposedList<Animation> Animations = new ExposedList<Animation>();
        readonly Dictionary<string, Animation> placeholders = new Dictionary<string, Animation>();

        /// <summary>The named animation; a name the data lacks plays as a 1 s placeholder.</summary>
        public Animation FindAnimation(string name)
        {
            for (int i = 0; i < Animations.Count; i++)
                if (Animations.Items[i].Name == name) return Animations.Items[i];
            // A name missing from Animations gets a 1 s animation, cached per name so repeated
            // lookups return the same object; Spine's FindAnimation returns null for a name it
            // lacks.
            if (!placeholders.TryGetValue(name, out var a)) placeholders[name] = a = new Animation(name, 1f);
            return a;
        }
    }

    public class AnimationStateData
    {
        public readonly SkeletonData skeletonData;
        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
    }

    public class Skeleton { }
    public class AtlasPage { }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        static readonly Animation Empty = new Animation("<empty>", 0f);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { Data = data; }

        public AnimationStateData Data { get; internal set; }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>
        /// A missing name plays as a 1 s animation instead of failing, and with no Data a new one
        /// is made on each call; Spine throws an ArgumentException for an animation it cannot find.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            SetAnimation(trackIndex, Data?.skeletonData.FindAnimation(animationName) ?? new Animation(animationName, 1f), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop };
        }

        /// <summary>
        /// mixDuration is ignored and the track switches to the empty animation at once; in Spine
        /// the current animation mixes out over that duration.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, Empty, false);

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTracks() => tracks.Clear();

        /// <summary>Moves every track on by `delta` seconds: events whose time is passed fire, and Complete fires at the
        /// end of each loop (looping) or once at the end (not looping).</summary>
        public void Update(float delta)
        {
            foreach (var e in tracks.ToArray())
            {
                if (e == null || e.Animation == Empty) continue;
                float from = e.TrackTime, to = from + delta * e.TimeScale * TimeScale, d = e.Animation.Duration;
                e.TrackTime = to;
                if (d <= 0f) { if (from == 0f && to > 0f) Complete?.Invoke(e); continue; }
                if (!e.Loop && from >= d) continue;
                float end = e.Loop ? to : Math.Min(to, d);
                for (float loopStart = MathF.Floor(from / d) * d; loopStart < end && GetCurrent(e.TrackIndex) == e; loopStart += d)
                {
                    foreach (float t in e.Animation.events)
                        if (loopStart + t >= from && loopStart + t < end)
                            Event?.Invoke(e, new Event(t, new EventData(e.Animation.Name)));
                    if (loopStart + d > from && loopStart + d <= to) Complete?.Invoke(e);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class MeshGenerator { }
}
