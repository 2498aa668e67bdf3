// Stand-in for TextMesh Pro (TMPro): text components holding their text and style values; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
        public Material fontMaterial { get => material; set => material = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space (mesh) text; its sorting values are the renderer's.</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    public class TMP_Dropdown : Selectable { }
}
