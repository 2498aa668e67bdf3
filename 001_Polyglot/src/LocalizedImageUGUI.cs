using UnityEngine;
using UnityEngine.UI;

namespace Polyglot
{
    /// <summary>
    /// A UI Image which shows the sprite for the current language.
    /// </summary>
    [AddComponentMenu("UI/Localized Image UI", 13), RequireComponent(typeof(Image))]
    public class LocalizedImageUGUI : LocalizedImageComponent<Image>
    {
        protected override void SetImageUI(Image component, Sprite value)
        {
            // Null clears the Image's sprite.
            component.sprite = value;
        }
    }
}
