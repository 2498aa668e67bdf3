using System;
using UnityEngine;

namespace ValtaRa.Process
{
    /// <summary>
    /// Runs Apply from 0 to 1 over duration seconds after delay seconds, shaped by curve (linear when
    /// null); the completion callback runs when it terminates. Pooled: IPoolable.Reset drops the callback.
    /// </summary>
    public abstract class InterpolationProcess : Process, IPoolable
    {
        private float duration;
        private float delay;
        private float elapsed;
        private bool begun;
        private AnimationCurve curve;
        private Action onComplete;

        protected void SetTiming(float duration, float delay, AnimationCurve curve, Action onComplete)
        {
            this.duration = duration;
            this.delay = delay;
            this.curve = curve;
            this.onComplete = onComplete;
        }

        public void Reset()
        {
            curve = null;
            onComplete = null;
        }

        protected override void OnLaunch()
        {
            elapsed = 0f;
            begun = false;
        }

        public override void Update(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
                return;
            if (!begun)
            {
                begun = true;
                Begin();
            }
            float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            Apply(curve != null ? curve.Evaluate(t) : t);
            if (t >= 1f)
                Terminate();
        }

        /// <summary>Called once when the delay has passed.</summary>
        protected virtual void Begin()
        {
        }

        protected abstract void Apply(float t);

        protected override void OnTerminate()
        {
            onComplete?.Invoke();
        }
    }
}
