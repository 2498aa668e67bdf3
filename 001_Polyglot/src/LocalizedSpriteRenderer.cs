using UnityEngine;

namespace Polyglot
{
    /// <summary>
    /// A Sprite Renderer which shows the sprite for the current language
    /// as set in the Localization Manager.
    /// </summary>
    [AddComponentMenu("UI/Localized Sprite Renderer", 13), RequireComponent(typeof(SpriteRenderer))]
    public class LocalizedSpriteRenderer : LocalizedImageComponent<SpriteRenderer>
    {
        protected override void SetImageUI(SpriteRenderer component, Sprite value)
        {
            // A null value leaves the renderer with no sprite.
            component.sprite = value;
        }
    }
}
