// Stand-in for DOTween (DG.Tweening): tweens, sequences and easing, advanced by the player loop (EngineHost.OnFrame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // Same order as the game's EaseType, so values stored as numbers agree.
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isSequenced, isPlaying = true;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;
        float delayElapsed, fullPos = -1f;
        int completedLoops;
        bool startedUp, complete;

        public bool active { get; internal set; } = true;
        public bool playedOnce { get; private set; }
        /// <summary>Time inside the current loop (delay excluded).</summary>
        public float position { get; private set; }

        public int CompletedLoops() => completedLoops;
        public bool IsComplete() => complete;
        public bool IsPlaying() => active && isPlaying;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            // Safe mode, as in Tick: a failing completion callback is logged and the kill goes on.
            if (complete && !this.complete && loops >= 0)
                try { Goto(duration * loops); } catch (Exception e) { Debug.LogException(e); }
            if (!active) return; // the completion above may have auto-killed it
            active = isPlaying = false;
            (this as Sequence)?.KillChildren();
            onKill?.Invoke();
        }

        internal virtual void Startup() { }
        /// <summary>Applies the eased progress `e` of the current loop; `loop` counts finished loops for Incremental.</summary>
        internal abstract void Apply(float e, int loop);

        internal void Advance(float dt)
        {
            if (!active || !isPlaying) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(Math.Max(fullPos, 0f) + dt);
        }

        /// <summary>Moves to `t` seconds of play (delay excluded, loops included), raising the callbacks crossed.</summary>
        internal void Goto(float t)
        {
            if (!startedUp) { startedUp = true; Startup(); }
            if (!playedOnce) { playedOnce = true; onStart?.Invoke(); }
            if (t == fullPos) return;
            fullPos = t;
            int done = duration > 0f ? (int)(t / duration) : (loops < 0 ? 0 : loops);
            float pos = duration > 0f ? t - done * duration : 0f;
            bool finished = loops >= 0 && done >= loops;
            if (finished) { done = loops; pos = duration; }
            int prev = completedLoops;
            completedLoops = done;
            position = pos;
            int loop = finished ? loops - 1 : done;
            float p = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = 1f - p;
            Apply(Easing.Evaluate(ease, p), loopType == LoopType.Incremental ? Math.Max(loop, 0) : 0);
            onUpdate?.Invoke();
            for (int i = prev; i < done; i++) onStepComplete?.Invoke();
            if (!finished) { complete = false; return; }
            if (complete) return;
            complete = true;
            isPlaying = false;
            onComplete?.Invoke();
            if (autoKill && !isSequenced) Kill();
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener whose value is produced by `lerp(start, end, k)` (k may pass 1 for Incremental loops).</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        internal Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        public ValueTweener(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        internal override void Startup() { if (get != null) start = get(); }
        internal override void Apply(float e, int loop) => set(lerp(start, end, loop + e));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; duration = 0f; }

        public Sequence Append(Tween t) => Add(duration, t);
        public Sequence Join(Tween t) => Add(lastStart, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        Sequence Add(float at, Tween t)
        {
            t.isSequenced = true;
            lastStart = at;
            items.Add((t, at));
            duration = Math.Max(duration, at + t.delay + t.duration * Math.Max(1, t.loops));
            return this;
        }

        internal override void Apply(float e, int loop)
        {
            float time = e * duration;
            // Children not reached yet go back to their start (latest first), then the reached ones play in order.
            for (int i = items.Count - 1; i >= 0; i--)
                if (time < items[i].at + items[i].tween.delay && items[i].tween.playedOnce) items[i].tween.Goto(0f);
            foreach (var (tween, at) in items)
                if (time >= at + tween.delay) tween.Goto(time - at - tween.delay);
        }

        internal void KillChildren() { foreach (var i in items) i.tween.active = false; }
    }

    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            // The four Flash eases give a straight line here, whereas in DOTween they flash back
            // and forth between start and end, the number of flashes being set by the overshoot
            // value.
            if (ease == Ease.Linear || ease >= Ease.Flash) return t;
            int i = (int)ease - (int)Ease.InSine, family = i / 3;
            switch (i % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        // The "in" curve of each family (Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce).
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case 1: case 2: case 3: case 4: return MathF.Pow(t, family + 1);
                case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case 6: return 1f - MathF.Sqrt(Math.Max(0f, 1f - t * t));
                case 7: return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        sealed class Settings : IDOTweenInit
        {
            /// <summary>
            /// Capacity only pre-sizes DOTween's pools, so ignoring it here changes no tween's
            /// behaviour.
            /// </summary>
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
        }

        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;
        static int s_Frame;

        /// <summary>
        /// All three arguments are ignored, unlike DOTween: recycling and log settings have no
        /// effect, and turning safe mode off changes nothing, as Tick and Kill always catch and log
        /// exceptions from callbacks.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => new Settings();

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            Make(() => getter(), v => setter(v), endValue, duration, Lerp, null);
        public static Tweener To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration) =>
            Make(() => getter(), v => setter(v), endValue, duration, (a, b, k) => (int)MathF.Round(a + (b - a) * k), null);
        public static Tweener To(Core.DOGetter<Vector2> getter, Core.DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Make(() => getter(), v => setter(v), endValue, duration, Lerp, null);

        /// <summary>A virtual tween: calls `setter` with a float going from `fromValue` to `toValue`.</summary>
        public static Tweener To(TweenCallback<float> setter, float fromValue, float toValue, float duration) =>
            Make(() => fromValue, v => setter(v), toValue, duration, Lerp, null);

        public static int KillAll(bool complete = false) => Kill(t => true, complete);
        /// <summary>
        /// DOTween also matches a tween's id here, but no tween in this stub carries an id, so only
        /// the target passed to Make is compared.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) => Kill(t => Equals(t.target, targetOrId), complete);

        static int Kill(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
                if (t.active && !t.isSequenced && match(t)) { t.Kill(complete); n++; }
            return n;
        }

        internal static float Lerp(float a, float b, float k) => a + (b - a) * k;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float k) => a + (b - a) * k;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;
        internal static Color Lerp(Color a, Color b, float k) => a + (b - a) * k;

        internal static Tweener Make<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, object target) =>
            Add(new ValueTweener<T>(get, set, end, duration, lerp) { target = target });

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_Hooked) { s_Hooked = true; EngineHost.OnFrame += Tick; }
            if (Time.frameCount < s_Frame) s_Tweens.Clear(); s_Frame = Time.frameCount; s_Tweens.Add(tween);
            return tween;
        }

        static void Tick(float dt)
        {
            // EngineHost.Reset restarts the frame count: the tweens of the previous launch are gone with it.
            if (Time.frameCount < s_Frame) s_Tweens.Clear();
            s_Frame = Time.frameCount;
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.isSequenced) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    // Safe mode: a tween whose callback or target fails is killed and the error logged.
                    Debug.LogException(e);
                    t.Kill();
                }
            }
            s_Tweens.RemoveAll(t => !t.active || t.isSequenced);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Plugin options of tweens that take none (the namespace the game imports).</summary>
    public struct NoOptions { }
}
