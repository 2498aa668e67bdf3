// Stand-in for Unity's engine (UnityEngine): EngineHost's asset side. Assets the Host builds in code, data read
// from "<DataPath>/<path>.json|.txt|.csv" with Unity's serialization rules (Newtonsoft), blank placeholders for art,
// and FillBlanks (what scene/prefab deserialization would have filled in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<string, Func<Object>> s_Registered = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(Type, string), Object> s_Art = new Dictionary<(Type, string), Object>();
        static Dictionary<string, Type> s_TypesByName;
        static readonly string[] TextExts = { ".txt", ".csv", ".bytes" };

        /// <summary>An asset the Host builds in code (a prefab, a config). It is made on first load, as an asset:
        /// objects made inside get no Awake/Update until instantiated.</summary>
        public static void RegisterAsset(string path, Func<Object> make)
        {
            s_Registered[Norm(path)] = make;
            s_Made.Remove(Norm(path));
        }

        /// <summary>Runs `make` in asset mode: GameObjects made inside are prefabs (no Awake/Update, not in any scene,
        /// not found by Find) until instantiated. LoadAsset does this for registered assets.</summary>
        public static T MakeAsset<T>(Func<T> make)
        {
            s_AssetDepth++;
            try { return make(); } finally { s_AssetDepth--; }
        }

        static string Norm(string path) => path.Replace('\\', '/').Trim('/');
        static string LastSegment(string path) => Norm(path).Split('/').Last();

        public static Object LoadAsset(string path, Type type)
        {
            type ??= typeof(Object);
            path = Norm(path);
            if (s_Registered.TryGetValue(path, out var make))
            {
                if (!s_Made.TryGetValue(path, out var made)) s_Made[path] = made = MakeAsset(make);
                return Pick(made, type);
            }
            if (s_Loaded.TryGetValue(path, out var cached) && Pick(cached, type) is Object hit) return hit;

            string name = LastSegment(path);
            var files = FindFiles(path);
            string File1(params string[] exts) => files.FirstOrDefault(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant()));
            Object result = null;
            if (type == typeof(TextAsset) || type == typeof(Object) && File1(".json") == null)
            {
                var f = File1(".txt", ".csv", ".bytes", ".json");
                // A .bytes file is read with File.ReadAllText, so binary content goes through text
                // decoding; in Unity its raw bytes stay available through TextAsset.bytes.
                if (f != null) result = new TextAsset(File.ReadAllText(f)) { name = name };
            }
            else if (IsArt(type)) return Placeholder(type, name);
            else if (File1(".json") is string json) result = FromJson(JObject.Parse(File.ReadAllText(json)), type, name);
            if (result != null) s_Loaded[path] = result;
            return result;
        }

        static Object Pick(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            if (o is Component c && type == typeof(GameObject)) return c.gameObject;
            return null;
        }

        // "<DataPath>/<folder>", each folder name matched without regard to case; null if missing.
        static string FindDir(IEnumerable<string> parts)
        {
            var dir = DataPath;
            foreach (var part in parts)
            {
                if (!Directory.Exists(dir)) return null;
                var next = Path.Combine(dir, part);
                dir = Directory.Exists(next) ? next : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return Directory.Exists(dir) ? dir : null;
        }

        // "<DataPath>/<path>.*"
        static string[] FindFiles(string path)
        {
            var parts = path.Split('/');
            var dir = FindDir(parts.Take(parts.Length - 1));
            if (dir == null) return Array.Empty<string>();
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[^1], StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).ToArray();
        }

        // Names of the assets in a bundle folder that can load as `type`: registered assets, JSON data,
        // text for TextAsset, and any other file as art.
        internal static IEnumerable<string> AssetNames(string folder, Type type)
        {
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var prefix = Norm(folder) + "/";
            foreach (var k in s_Registered.Keys)
                if (k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && k.IndexOf('/', prefix.Length) < 0) names.Add(k.Substring(prefix.Length));
            var dir = FindDir(Norm(folder).Split('/'));
            if (dir != null)
                foreach (var f in Directory.GetFiles(dir))
                {
                    var ext = Path.GetExtension(f).ToLowerInvariant();
                    bool json = ext == ".json", text = TextExts.Contains(ext);
                    if (type == typeof(TextAsset) ? json || text : IsArt(type) ? !json && !text : json)
                        names.Add(Path.GetFileNameWithoutExtension(f));
                }
            return names;
        }

        static bool IsArt(Type t) => typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
            && !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)
            && t != typeof(TextAsset) && t != typeof(AssetBundle);

        // One blank object per (type, name), built with the type's (string name) constructor when it has one.
        static Object Placeholder(Type t, string name)
        {
            if (s_Art.TryGetValue((t, name), out var o)) return o;
            o = t.GetConstructor(new[] { typeof(string) }) is ConstructorInfo ci ? (Object)ci.Invoke(new object[] { name }) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return s_Art[(t, name)] = o;
        }

        // ---- JSON with Unity's serialization rules ----

        static bool IsOdin(MemberInfo m) => m.GetCustomAttributes(true).Any(a => a.GetType().Name == "OdinSerializeAttribute");

        // Odin also writes [NonSerialized, OdinSerialize] fields and [OdinSerialize] properties.
        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly
            && (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || IsOdin(f));

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var seen = new HashSet<string>();
                // Fields are picked by modifiers and attributes only, not by field type, so a
                // Dictionary or interface field that Unity's serializer skips is still read from
                // JSON.
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f) && seen.Add(f.Name)) list.Add(f);
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (p.CanWrite && p.GetIndexParameters().Length == 0 && IsOdin(p) && seen.Add(p.Name)) list.Add(p);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false; // [NonSerialized, OdinSerialize] fields are members too
                return p;
            }
        }

        // A field holding a UnityEngine.Object: a string is an asset path or name (art becomes a placeholder),
        // an inline JSON object is a nested ScriptableObject.
        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.String:
                        var s = (string)reader.Value;
                        if (string.IsNullOrEmpty(s)) return null;
                        var o = LoadAsset(s, objectType);
                        if (o != null) return o;
                        // A missing asset of a concrete ScriptableObject type becomes a fresh
                        // blank instance named after the path's last segment; Unity would leave
                        // such a reference null.
                        if (typeof(ScriptableObject).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                        {
                            var so = ScriptableObject.CreateInstance(objectType);
                            so.name = LastSegment(s);
                            return so;
                        }
                        return null;
                    case JsonToken.StartObject:
                        return FromJson(JObject.Load(reader), objectType, "");
                    default:
                        reader.Skip();
                        return null;
                }
            }
        }

        static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            Converters = { new ObjectRefConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        // A "$type" member names the concrete class when the caller asks for a base type (Resources.Load(path)).
        static Object FromJson(JObject jo, Type type, string name)
        {
            var t = type;
            if (jo["$type"] is JToken tn)
            {
                jo.Remove("$type");
                if (FindType((string)tn) is Type named && type.IsAssignableFrom(named)) t = named;
            }
            // GameObjects and components are never built from JSON, so a prefab path loads only
            // when registered through RegisterAsset and is null otherwise, unlike Unity, which
            // loads prefabs from Resources.
            if (t.IsAbstract || t == typeof(Object) || t == typeof(ScriptableObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
                return null;
            var obj = (Object)Activator.CreateInstance(t, true);
            using (var r = jo.CreateReader()) Json.Populate(r, obj);
            obj.name = name;
            if (obj is ScriptableObject) { Send(obj, "Awake"); Send(obj, "OnEnable"); }
            return obj;
        }

        static Type FindType(string name)
        {
            if (s_TypesByName == null)
            {
                s_TypesByName = new Dictionary<string, Type>();
                foreach (var t in typeof(EngineHost).Assembly.GetTypes())
                {
                    s_TypesByName[t.FullName] = t;
                    s_TypesByName.TryAdd(t.Name, t);
                }
            }
            return s_TypesByName.TryGetValue(name, out var r) ? r : null;
        }

        // ---- FillBlanks ----

        static bool IsOwnType(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns == "" || new[] { "CalreVex", "ValtaRa", "com.my", "Xml2CSharp" }.Any(p => ns == p || ns.StartsWith(p + "."));
        }

        /// <summary>What scene deserialization would leave in place: every unset serialized field under root whose type
        /// is GameObject, Transform or an engine/plug-in component gets a blank child object of that name carrying it;
        /// null serialized arrays, lists and [Serializable] classes of the game become empty ones.</summary>
        public static void FillBlanks(GameObject root)
        {
            var queue = new Queue<(Component, int)>();
            foreach (var c in root.GetComponentsInChildren<Component>(true)) queue.Enqueue((c, 0));
            while (queue.Count > 0)
            {
                var (c, depth) = queue.Dequeue();
                if (c is Transform || depth > 3) continue;
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f)) continue;
                        var ft = f.FieldType;
                        var v = f.GetValue(c);
                        if (v is Object o ? (bool)o : v != null) continue;
                        if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !IsOwnType(ft))
                        {
                            var go = new GameObject(f.Name);
                            go.transform.SetParent(c.transform, false);
                            if (c.transform is RectTransform) go.AddComponent<RectTransform>();
                            Component added = ft == typeof(GameObject) ? null : go.AddComponent(ft);
                            f.SetValue(c, ft == typeof(GameObject) ? go : (object)added);
                            foreach (var nc in go.m_Components) queue.Enqueue((nc, depth + 1));
                        }
                        else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                        else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly == typeof(EngineHost).Assembly && !typeof(Object).IsAssignableFrom(ft)
                                 && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                            f.SetValue(c, Activator.CreateInstance(ft, true));
                    }
            }
        }
    }
}
