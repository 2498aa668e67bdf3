// Stand-in for Polyglot localization's Localization settings asset (Polyglot): the key table is the CSV text asset
// Resources "Localization" (<DataPath>/Resources/Localization.csv, header "KEY,<Language name>,..."), one column per
// Language; a missing text falls back to fallbackLanguage, then to the key itself.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Polyglot
{
    [Serializable]
    public class LocalizationAsset
    {
        public TextAsset TextAsset;
    }

    /// <summary>The TextMesh Pro font materials the game uses for one language.</summary>
    [Serializable]
    public class LanguageFont
    {
        public Material[] material;
    }

    public class Localization : ScriptableObject
    {
        private const string KeyFile = "Localization";

        private static Localization instance;
        // Shared by every instance, so components registered before the bundle's asset replaces Instance still hear.
        private static readonly List<ILocalize> localizers = new List<ILocalize>();
        private static Dictionary<string, string[]> table;
        private static Dictionary<Language, int> columns;
        private static string tableSource;

        public Language selectedLanguage = Language.English;
        public Language fallbackLanguage = Language.English;
        public List<LanguageFont> languagesFonts = new List<LanguageFont>();

        /// <summary>The asset Resources "Localization", or a default one made on first use.</summary>
        public static Localization Instance
        {
            get
            {
                if (instance == null)
                    instance = Resources.Load<Localization>(KeyFile) ?? CreateInstance<Localization>();
                return instance;
            }
            set { instance = value; }
        }

        public Language SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                selectedLanguage = value;
                foreach (var localize in localizers.ToArray())
                {
                    if (localize is UnityEngine.Object o && o == null) localizers.Remove(localize);
                    else localize.OnLocalize();
                }
            }
        }

        /// <summary>Registers for language changes and localizes at once.</summary>
        public void AddOnLocalizeEvent(ILocalize localize)
        {
            if (!localizers.Contains(localize)) localizers.Add(localize);
            localize.OnLocalize();
        }

        public void RemoveOnLocalizeEvent(ILocalize localize) => localizers.Remove(localize);

        /// <summary>
        /// Only Chinese and Chinese Simplified map to Chinese_Simplified here, and every other
        /// system language becomes English. Polyglot's version maps each supported system language
        /// to its own Language value.
        /// </summary>
        public Language ConvertSystemLanguage(SystemLanguage language) =>
            language == SystemLanguage.ChineseSimplified || language == SystemLanguage.Chinese ? Language.Chinese_Simplified : Language.English;

        public static string Get(string key) => Get(key, Instance.selectedLanguage);

        public static string Get(string key, Language language)
        {
            if (string.IsNullOrEmpty(key)) return "";
            LoadTable();
            if (!table.TryGetValue(key, out var row)) return key;
            var text = Cell(row, language);
            if (string.IsNullOrEmpty(text)) text = Cell(row, Instance.fallbackLanguage);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        private static string Cell(string[] row, Language language) =>
            columns.TryGetValue(language, out var c) && c < row.Length ? row[c] : null;

        private static void LoadTable()
        {
            if (table != null && tableSource == EngineHost.DataPath) return;
            tableSource = EngineHost.DataPath;
            table = new Dictionary<string, string[]>();
            columns = new Dictionary<Language, int>();
            var asset = Resources.Load<TextAsset>(KeyFile);
            if (asset == null)
            {
                Debug.LogError("Could not load localization text from Resources/" + KeyFile);
                return;
            }
            var rows = ParseCsv(asset.text);
            if (rows.Count == 0) return;
            for (int c = 1; c < rows[0].Length; c++)
                if (Enum.TryParse(rows[0][c].Trim(), true, out Language language) && !columns.ContainsKey(language))
                    columns[language] = c;
            for (int r = 1; r < rows.Count; r++)
            {
                var key = rows[r][0].Trim();
                if (key.Length > 0 && !table.ContainsKey(key)) table[key] = rows[r];
            }
        }

        // RFC 4180 CSV: quoted fields may hold commas, doubled quotes and line breaks.
        private static List<string[]> ParseCsv(string text)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row.ToArray()); row.Clear();
                }
                else field.Append(ch);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
            return rows;
        }
    }
}
