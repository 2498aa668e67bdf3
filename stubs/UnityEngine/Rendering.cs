// Stand-in for Unity's engine (UnityEngine): renderers and sorting (Renderer, SpriteRenderer, MeshRenderer, SpriteMask,
// SortingLayer, SortingGroup) holding their values; nothing is drawn.
using System.Reflection;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unity reports whether any camera sees the renderer; here it is only enabled and active
        /// in the hierarchy, with no camera or bounds check.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get; set; }
        /// <summary>Like Unity: reading gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (_material == null) _material = sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                return _material;
            }
            set { _material = value; sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        Vector2? _size;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size
        {
            get => _size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.one);
            set => _size = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public static class SortingLayer
    {
        /// <summary>Ids from the project's generated UnityConstants.SortingLayers; unknown names give 0 (Default).</summary>
        public static int NameToID(string name)
        {
            var f = typeof(UnityConstants.SortingLayers).GetField(name ?? "", BindingFlags.Public | BindingFlags.Static);
            return f != null ? (int)f.GetRawConstantValue() : 0;
        }

        public static string IDToName(int id)
        {
            foreach (var f in typeof(UnityConstants.SortingLayers).GetFields(BindingFlags.Public | BindingFlags.Static))
                if ((int)f.GetRawConstantValue() == id) return f.Name;
            return "Default";
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get; set; }
    }
}
