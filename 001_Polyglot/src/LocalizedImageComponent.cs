/*
 * Shows the sprite stored for a key in the selected language on a component of type T. OnEnable
 * registers with Localization's localize event, and OnLocalize looks the key up through
 * LocalizationImage.GetSprite and hands the result to the subclass's SetImageUI.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Polyglot
{
    /// <summary>
    /// A UI Component which lets you select a localized image key.
    /// </summary>
    public abstract class LocalizedImageComponent<T> : MonoBehaviour, ILocalize where T : Component
    {
        /// <summary>
        /// The image component
        /// </summary>
        [SerializeField]
        [Tooltip("The Image component to localize")]
        private T imageUI = null;

        /// <summary>
        /// The image key
        /// </summary>
        [SerializeField]
        [Tooltip("The key to localize with")]
        private string key = null;
        public string Key {
            get { return key; }
            // Assigning a key refreshes the sprite at once instead of waiting for the next
            // localize event.
            set {
                key = value;
                OnLocalize();
            }
        }

        public T ImageUI => imageUI;

        private List<object> parameters = new List<object>();

        [UsedImplicitly]
        public void Reset()
        {
            imageUI = GetComponent<T>();
        }

        [UsedImplicitly]
        public void OnEnable()
        {
            Localization.Instance.AddOnLocalizeEvent(this);
        }
        
        public void OnLocalize()
        {
            // The sprite is null when the key is empty or unknown or the language index falls
            // outside its array.
            SetImageUI(imageUI, LocalizationImage.GetSprite(key));
        }

        protected abstract void SetImageUI(T component, Sprite value);
    }
}
