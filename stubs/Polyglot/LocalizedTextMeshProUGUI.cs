// Stand-in for Polyglot's LocalizedTextMeshProUGUI (Polyglot): writes Localization.Get(Key) into the
// TextMeshProUGUI of its object whenever enabled, given a key, or the language changes.
using TMPro;
using UnityEngine;

namespace Polyglot
{
    public class LocalizedTextMeshProUGUI : MonoBehaviour, ILocalize
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private string key;

        public TextMeshProUGUI Text
        {
            get
            {
                if (text == null) text = GetComponent<TextMeshProUGUI>();
                return text;
            }
        }

        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                OnLocalize();
            }
        }

        private void OnEnable() => Localization.Instance.AddOnLocalizeEvent(this);

        public void OnLocalize()
        {
            if (Text != null && !string.IsNullOrEmpty(key)) Text.text = Localization.Get(key);
        }
    }
}
