// Stand-in for Unity's engine (UnityEngine, UnityEngine.Playables): Animator holding its parameters and current state (no state machine runs),
// StateMachineBehaviour and AnimatorStateInfo.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        /// <summary>The last state started with Play (name, or "#hash" when played by hash).</summary>
        public string currentState { get; private set; }

        // FNV-1a: stable across runs, like Unity's hash.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        int Key(string name) { int k = StringToHash(name); names[k] = name; return k; }
        string Name(int k) => names.TryGetValue(k, out var n) ? n : "#" + k;

        /// <summary>
        /// A trigger set here stays true until Rebind; in Unity, a transition that uses the trigger
        /// resets it.
        /// </summary>
        public void SetTrigger(int id) => parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(Key(name));
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(Key(name), value);
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
        public bool GetBool(string name) => GetBool(Key(name));
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetInteger(string name, int value) => SetInteger(Key(name), value);

        /// <summary>
        /// Only the state's name is recorded. The layer and normalizedTime arguments are ignored,
        /// unlike in Unity, which starts the state on the given layer at that normalized time.
        /// </summary>
        public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) => currentState = Name(stateHash);
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(Key(stateName), layer, normalizedTime);

        /// <summary>Back to the controller's defaults: parameters cleared, no state played.</summary>
        public void Rebind() { parameters.Clear(); currentState = null; }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.Playables { }
