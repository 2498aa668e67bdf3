// Stand-in for Unity's engine (UnityEngine): art asset placeholders (Sprite, Texture, Material, Shader, AudioClip) that
// carry a name and plain values; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public Texture() { }
        public Texture(string name) { this.name = name; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(string name) : base(name) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        Vector2[] _vertices = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
        ushort[] _triangles = { 0, 1, 2, 2, 1, 3 };

        public Sprite() { }
        public Sprite(string name) { this.name = name; }
        /// <summary>
        /// The pivot argument is dropped: pivot below always reports the rect's centre and bounds
        /// stay centred on the origin, whereas Unity keeps the given normalised pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture?.name) { texture = texture, rect = rect };

        public Texture2D texture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
        public float pixelsPerUnit { get; set; } = 100f;
        public Vector2 pivot => new Vector2(rect.width / 2f, rect.height / 2f);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Vector2[] vertices => (Vector2[])_vertices.Clone();
        public ushort[] triangles => (ushort[])_triangles.Clone();

        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            _vertices = (Vector2[])vertices.Clone();
            _triangles = (ushort[])triangles.Clone();
        }
    }

    public class Shader : Object
    {
        public Shader() { }
        public Shader(string name) { this.name = name; }
        /// <summary>
        /// Always returns a new shader with the asked name; Unity returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader(name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(string name) { this.name = name; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string prop, Color value) => colors[prop] = value;
        public Color GetColor(string prop) => colors.TryGetValue(prop, out var c) ? c : Color.white;
        public void SetFloat(string prop, float value) => floats[prop] = value;
        public float GetFloat(string prop) => floats.TryGetValue(prop, out var f) ? f : 0f;
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
        /// <summary>Seconds; placeholders last one second unless set.</summary>
        public float length { get; set; } = 1f;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public SpriteAtlas() { }
        public SpriteAtlas(string name) { this.name = name; }
        public int spriteCount => sprites.Count;
        public Sprite GetSprite(string name)
        {
            // Any name gets a sprite, made on first request and then returned again; Unity's
            // GetSprite returns null for a name not packed in the atlas and otherwise hands out a
            // clone.
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite(name);
            return s;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event System.Action<string, System.Action<SpriteAtlas>> atlasRequested;
        public static event System.Action<SpriteAtlas> atlasRegistered;

        /// <summary>What the engine does when a sprite bound to a late-binding atlas tag is first needed: asks
        /// the game for the atlas; what the game hands back is registered. False when nobody listens.</summary>
        public static bool RequestAtlas(string tag)
        {
            if (atlasRequested == null) return false;
            atlasRequested(tag, atlas => { if (atlas != null) atlasRegistered?.Invoke(atlas); });
            return true;
        }
    }
}
