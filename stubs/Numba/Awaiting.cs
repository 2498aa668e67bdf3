// Stand-in for Numba's awaiting extensions (Numba.Awaiting.Engine): `await` on coroutine things. The awaited
// instruction or enumerator runs as a coroutine on a hidden runner object; when it ends, the continuation is
// posted to the SynchronizationContext of the awaiting code (the player loop's, pumped once a frame).
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Numba.Awaiting.Engine
{
    public static class AwaiterExtensions
    {
        /// <summary>WaitForSeconds, WaitForEndOfFrame, AsyncOperation (AssetBundleRequest...), Coroutine.</summary>
        public static RoutineAwaiter GetAwaiter(this YieldInstruction instruction) =>
            instruction is AsyncOperation op && op.isDone ? RoutineAwaiter.Done() : RoutineAwaiter.Start(instruction);

        /// <summary>IEnumerator and CustomYieldInstruction (AssetBundleAsync, AssetBundleManifestAsync...).</summary>
        public static RoutineAwaiter GetAwaiter(this IEnumerator routine) => RoutineAwaiter.Start(routine);
    }

    public sealed class RoutineAwaiter : INotifyCompletion
    {
        private bool done;
        private Action continuation;
        private SynchronizationContext context;

        public bool IsCompleted => done;

        public void GetResult() { }

        public void OnCompleted(Action continuation)
        {
            if (done) { continuation(); return; }
            this.continuation = continuation;
            context = SynchronizationContext.Current;
        }

        internal static RoutineAwaiter Done() => new RoutineAwaiter { done = true };

        internal static RoutineAwaiter Start(object awaited)
        {
            var awaiter = new RoutineAwaiter();
            AwaitRunner.Instance.StartCoroutine(awaiter.Run(awaited));
            return awaiter;
        }

        private IEnumerator Run(object awaited)
        {
            yield return awaited;
            done = true;
            var c = continuation;
            continuation = null;
            if (c != null && context != null) context.Post(_ => c(), null);
            else c?.Invoke();
        }
    }

    /// <summary>The hidden object whose coroutines carry awaited work; it survives scene loads.</summary>
    internal sealed class AwaitRunner : MonoBehaviour
    {
        private static AwaitRunner instance;

        internal static AwaitRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[Numba.AwaitRunner]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AwaitRunner>();
                }
                return instance;
            }
        }
    }
}
