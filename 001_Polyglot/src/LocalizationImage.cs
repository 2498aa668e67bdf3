using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Polyglot
{
    /// <summary>
    /// Localize Image Asset
    /// </summary>
	[CreateAssetMenu(menuName = "Polyglot Localization Image", fileName = "LocalizationImage.asset")]
    public class LocalizationImage : SerializedScriptableObject
    {
#pragma warning disable 0414

        /// <summary>
        /// Input image file
        /// </summary>
        [SerializeField]
        private List<LocalizationAsset> inputImageFiles = null;
        public List<LocalizationAsset> InputImageFiles => inputImageFiles;

#pragma warning restore 0414

        /// <summary>
        /// Cached asset; filled lazily from Resources on first access, or set directly through the
        /// Instance setter.
        /// </summary>
        private static LocalizationImage instance;
        public static LocalizationImage Instance
        {
            get
            {
                // Only logs when loading fails; callers still receive null and will throw on
                // member access.
                if (!HasInstance)
                {
                    Debug.LogError("Could not load Localization Settings from Resources");
                }

                return instance;
            }
            set { instance = value; }
        }

        private static bool HasInstance
        {
            get
            {
                if (instance == null)
                {
                    // Loads the asset named after this type, so the file must be called
                    // LocalizationImage and sit under a Resources folder.
                    instance = Resources.Load<LocalizationImage>(typeof(LocalizationImage).Name);
                }

                return instance != null;
            }
        }

        [SerializeField]
        private Dictionary<string, LocalizeSprite> languageSprite = null;
        public Dictionary<string, LocalizeSprite> LanguageSprite => languageSprite;

        /// <summary>
        /// Get the localized sprite for the given key for the currently selected language
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The sprite</returns>
        public static Sprite GetSprite(string key)
        {
            return GetSprite(key, Localization.Instance.selectedLanguage);
        }

        /// <summary>
        /// Get an array sprite by key.
        /// </summary>
        /// <param name="key">The sprite key</param>
        /// <returns>The array sprite</returns>
        private static Sprite[] GetArraySprite(string key)
        {
            // Null or empty keys and unknown keys both give null rather than throwing.
            if (string.IsNullOrEmpty(key) || !Instance.LanguageSprite.ContainsKey(key))
            {
                return null;
            }
            return Instance.LanguageSprite[key].ArraySprite;
        }

        /// <summary>
        /// Get the localized sprite for the given key, for the given language
        /// </summary>
        /// <param name="key">The key</param>
            /// <param name="language">The sprite language</param>
        /// <returns>The sprite</returns>
        public static Sprite GetSprite(string key, Language language)
        {
            var sprites = GetArraySprite(key);
            // The array is indexed by the Language enum value, so ArraySprite must list sprites in
            // enum order.
            var index = (int) language;
            // A null or empty array, or a language beyond the array length, yields null without
            // trying the fallback.
            if (sprites == null || sprites.Length == 0 || index < 0 || index >= sprites.Length)
            {
                return null;
            }

            var sprite = sprites[index];
            if (sprite == null)
            {
                // Reads the fallback slot with no bounds check, so the fallback language index
                // must lie within the array.
                Debug.LogWarning("Could not find key " + key + " for current language " + language + ". Falling back to " +
                                      Localization.Instance.fallbackLanguage + " with " + sprites[(int) Localization.Instance.fallbackLanguage]);
                index = (int) Localization.Instance.fallbackLanguage;
                // Applied once only; if the fallback slot is also null, null is returned.
                sprite = sprites[index];
            }

            return sprite;
        }

        /// <summary>
        /// Get all language sprite key which start with key
        /// </summary>
        /// <param name="key">key start with</param>
        /// <returns>Dictionary value is array of sprite</returns>
        public static Dictionary<string, List<Sprite>> GetLanguagesStartsWith(string key)
        {
            var dic = new Dictionary<string, List<Sprite>>();
            foreach (var item in Instance.languageSprite)
            {
                // Case-insensitive prefix match; a null key throws, and an empty key matches every
                // entry.
                if (item.Key.ToLower().StartsWith(key.ToLower()))
                {
                    // Copies each array into a new list, so edits to the result leave the asset
                    // untouched; a null ArraySprite throws here.
                    dic.Add(item.Key, item.Value.ArraySprite.ToList());
                }
            }

            return dic;
        }
        
        /// <summary>
        /// Get all language sprite key which contains key
        /// </summary>
        /// <param name="key">key contains</param>
        /// <returns>Dictionary value is array of sprite</returns>
        public static Dictionary<string, List<Sprite>> GetLanguagesContains(string key)
        {
            var dic = new Dictionary<string, List<Sprite>>();
            foreach (var item in Instance.languageSprite)
            {
                // Case-insensitive substring match; an empty key matches every entry.
                if (item.Key.ToLower().Contains(key.ToLower()))
                {
                    dic.Add(item.Key, item.Value.ArraySprite.ToList());
                }
            }

            return dic;
        }
    }
}
