namespace DG.Tweening
{
    /// <summary>
    /// Opened to add custom instructions.
    /// Example: a WaitForCompletion waits until a tween is complete, a WaitForRewind waits until a tween is rewinded, etc.
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>
        /// Waits until the tween is killed or complete.
        /// Note that a tween automatically gets killed when it completes, unless you set it as a looping tween or you use SetAutoKill(false).
        /// </summary>
        public class WaitForCompletion : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            /// <summary>
            /// Checking active first ends the wait when the tween is killed, so the coroutine never
            /// hangs on a dead tween.
            /// </summary>
            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }
            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed or rewinded.
        /// </summary>
        public class WaitForRewind : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting
            {
                // Worked example: position 0.3 after 2 completed loops gives 0.3 * 3 = 0.9 > 0, so
                // the wait continues. Only position 0 gives 0 and ends it. A tween that has never
                // played is never treated as rewound.
                get { return t.active && (!t.playedOnce || (t.position * (t.CompletedLoops() + 1)) > 0); } // Not rewinded yet (also considers elapsed loops)
            }
            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed.
        /// </summary>
        public class WaitForKill : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting
            {
                // A looping tween, or one with autokill off, stays active after completing, so
                // this can wait indefinitely.
                get { return t.active; }
            }
            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween has gone through the given amount of loops.
        /// </summary>
        public class WaitForElapsedLoops : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;
            public override bool keepWaiting
            {
                // If elapsedLoops is 0 or less, the wait ends immediately.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }
            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        /// <summary>
        /// Waits until the tween has reached the given position (loops included, delays excluded).
        /// </summary>
        public class WaitForPosition : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;
            public override bool keepWaiting
            {
                // The comparison uses position times (completed loops + 1). Example: position 0.5
                // with 1 completed loop gives 1.0, checked against the target.
                get { return t.active && (t.position * (t.CompletedLoops() + 1)) < position; }
            }
            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        /// <summary>
        /// Waits until the tween is started (meaning when it completes its delay, if set)
        /// <para>BEWARE: as this is a CustomYieldInstruction and not a real Unity YieldInstruction, it gets evaluated AFTER regular Coroutines</para>
        /// </summary>
        public class WaitForStart : UnityEngine.CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting
            {
                // Ends once the tween first plays, which is after any delay.
                get { return t.active && !t.playedOnce; }
            }
            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
