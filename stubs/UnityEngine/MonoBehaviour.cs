// Stand-in for Unity's engine (UnityEngine): MonoBehaviour (player loop messages, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_Live;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string method)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = this, m_Routine = routine, m_Method = method };
            c.m_Stack.Push(routine);
            EngineHost.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine) => StopWhere(c => c.m_Routine == routine);
        public void StopCoroutine(string methodName) => StopWhere(c => c.m_Method == methodName);
        public void StopAllCoroutines() => StopWhere(c => true);

        void StopWhere(System.Predicate<Coroutine> match)
        {
            foreach (var c in EngineHost.s_Coroutines.ToArray())
                if (c.m_Owner == (object)this && !c.m_Done && match(c)) c.Stop();
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        /// <summary>
        /// Any repeat rate is taken here; Unity throws when the repeat rate is not above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.s_Invokes.Add(new EngineHost.Invocation { Target = this, Method = methodName, Time = Time.s_Time + time, Repeat = repeatRate });

        public void CancelInvoke() => EngineHost.s_Invokes.RemoveAll(i => i.Target == (object)this);
        public void CancelInvoke(string methodName) => EngineHost.s_Invokes.RemoveAll(i => i.Target == (object)this && i.Method == methodName);
    }
}
