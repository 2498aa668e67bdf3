// Stand-in for Unity's engine (UnityEngine): what Object.Instantiate does. The object tree is copied with every
// component's fields; references to objects and components inside the copied tree (also inside lists, arrays,
// dictionaries, [Serializable] classes and delegate targets) point into the copy, other references stay as they are.
// [Serializable] classes of the game and stand-ins are copied by value, lists/arrays/dictionaries are new containers,
// so a copy never changes its original's. A field holding an instance of another (non-serializable) class keeps
// the copy's own value from its field initializer if it has one (fresh runtime state, as in Unity), else shares it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        // The engine's own bookkeeping lives in these classes and is rebuilt, not copied.
        static readonly HashSet<Type> s_Skip = new HashSet<Type>
            { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { EngineHost.Send(copy, "Awake"); EngineHost.Send(copy, "OnEnable"); }
                return copy;
            }

            var root = Shell(srcGo, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc) CopyComponent(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            Transform src = srcGo.m_Transform, dst = root.m_Transform;
            if (parent != null)
            {
                dst.m_Parent = parent;
                parent.m_Children.Add(dst);
                if (worldStays) { dst.position = src.position; dst.rotation = src.rotation; }
            }
            else
            {
                dst.m_LocalPosition = src.position;
                dst.m_LocalRotation = src.rotation;
                dst.m_LocalScale = src.lossyScale;
            }
            if (position.HasValue) { dst.position = position.Value; dst.rotation = rotation.Value; }
            EngineHost.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.m_Name, false) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer };
            map[src] = g;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var n = (Component)Create(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = Shell(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform st && dst is Transform dt)
            {
                dt.m_LocalPosition = st.m_LocalPosition;
                dt.m_LocalRotation = st.m_LocalRotation;
                dt.m_LocalScale = st.m_LocalScale;
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            CopyFields(src, dst, map);
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // Every instance field below the engine base classes is gathered, private or public,
            // marked [NonSerialized] or not; Unity's Instantiate copies serialized fields only, so
            // private runtime values such as counters carry over into the copy here but not in
            // Unity.
            for (var t = type; t != null && !s_Skip.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return s_Fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (v != null && IsRuntimeState(v.GetType()) && f.GetValue(dst) != null) continue;
                f.SetValue(dst, Copy(v, map));
            }
        }

        static bool Serializable(Type t) => t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

        static bool IsRuntimeState(Type t) => !t.IsValueType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && !t.IsArray && !(t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) && !Serializable(t);

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (s_Plain.TryGetValue(t, out var p)) return p;
            s_Plain[t] = true;
            return s_Plain[t] = Fields(t).All(f => Plain(f.FieldType));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (Plain(t)) return v;
            if (t.IsValueType)
            {
                foreach (var f in Fields(t)) f.SetValue(v, Copy(f.GetValue(v), map));
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Delegate d)
            {
                var parts = d.GetInvocationList();
                bool changed = false;
                for (int i = 0; i < parts.Length; i++)
                    if (parts[i].Target is Object target && map.TryGetValue(target, out var nt))
                    {
                        parts[i] = Delegate.CreateDelegate(parts[i].GetType(), nt, parts[i].Method);
                        changed = true;
                    }
                return changed ? Delegate.Combine(parts) : d;
            }
            if (v is Array a)
            {
                // Arrays of rank two or more get a shallow Clone that shares their elements; Unity
                // does not serialize such arrays, so its copy would not take the original's
                // values.
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var e in (IList)v) l.Add(Copy(e, map));
                return l;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                // Dictionaries are copied entry by entry with keys and values remapped; Unity does
                // not serialize dictionaries, so its copy would not take the original's entries.
                foreach (DictionaryEntry e in (IDictionary)v) nd[Copy(e.Key, map)] = Copy(e.Value, map);
                return nd;
            }
            if (Serializable(t))
            {
                var n = Create(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
