// Stand-in for Unity UI Extensions' RadialSlider and ScrollSnap (UnityEngine.UI.Extensions). The slider's Value is
// its target; the fill of its Image follows at once, or eases there over LerpTime when LerpToTarget is set.
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class RadialSlider : MonoBehaviour
    {
        [SerializeField] private float m_LerpTime = 0.5f;
        [SerializeField] private float m_Value;
        private float shown, from, elapsed;

        public bool LerpToTarget { get; set; }

        public float Value
        {
            get => m_Value;
            set
            {
                m_Value = Mathf.Clamp01(value);
                from = shown;
                elapsed = 0f;
                if (!LerpToTarget) Show(m_Value);
            }
        }

        private void Update()
        {
            if (!LerpToTarget || Mathf.Approximately(shown, m_Value)) return;
            elapsed += Time.deltaTime;
            Show(m_LerpTime > 0f ? Mathf.Lerp(from, m_Value, elapsed / m_LerpTime) : m_Value);
        }

        private void Show(float value)
        {
            shown = value;
            var image = GetComponent<Image>();
            if (image != null) image.fillAmount = value;
        }
    }

    /// <summary>The paged scroll of a ScrollRect; the game only turns it on and off.</summary>
    public class ScrollSnap : MonoBehaviour { }
}

namespace UI.Extensions
{
    /// <summary>Nothing of this namespace is used by name.</summary>
    internal static class UIExtensionsNamespace { }
}
