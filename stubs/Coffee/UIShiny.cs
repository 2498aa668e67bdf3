// Stand-in for Coffee's UIEffect shiny effect (Coffee.UIExtensions): the shine sweep is a factor moving 0→1 over
// Duration seconds while playing (again and again when loop is set); nothing is drawn.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIShiny : MonoBehaviour
    {
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private float m_EffectFactor;

        public bool loop;

        public bool IsPlaying { get; private set; }

        public float effectFactor => m_EffectFactor;

        public void Play()
        {
            m_EffectFactor = 0f;
            IsPlaying = true;
        }

        private void Update()
        {
            if (!IsPlaying) return;
            m_EffectFactor += m_Duration > 0f ? Time.deltaTime / m_Duration : 1f;
            if (m_EffectFactor < 1f) return;
            if (loop) m_EffectFactor %= 1f;
            else { m_EffectFactor = 1f; IsPlaying = false; }
        }
    }

    /// <summary>Shared texture of effect parameters (named by the game's IParameterTexture only).</summary>
    public class ParameterTexture { }
}

namespace Coffee.UIEffects
{
    /// <summary>The game only imports this namespace.</summary>
    internal static class UIEffectsNamespace { }
}
