// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): saves plain values through
// UnityEngine.PlayerPrefs; long/ulong as decimal strings, byte[] as Base64.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        // The toolkit keeps every value as text, so a value saved with SetLong reads back with GetInt and one saved with
        // SetInt with GetLong.
        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : PlayerPrefs.GetInt(key, defaultValue);

        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);

        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);

        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;

        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static long GetLong(string key, long defaultValue = 0) =>
            long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v
                : PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;

        public static void SetULong(string key, ulong value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static ulong GetULong(string key, ulong defaultValue = 0) =>
            ulong.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static void SetByteArray(string key, byte[] value) => PlayerPrefs.SetString(key, Convert.ToBase64String(value ?? Array.Empty<byte>()));

        /// <summary>A missing or unreadable key gives a new array of defaultLength bytes, each defaultValue.</summary>
        public static byte[] GetByteArray(string key, byte defaultValue = 0, int defaultLength = 0)
        {
            if (PlayerPrefs.HasKey(key))
            {
                try { return Convert.FromBase64String(PlayerPrefs.GetString(key, "")); } catch (FormatException) { }
            }
            var result = new byte[defaultLength];
            if (defaultValue != 0) Array.Fill(result, defaultValue);
            return result;
        }

        /// <summary>
        /// Keys are looked up exactly as given, because this stub writes them to PlayerPrefs
        /// unencrypted, unlike the toolkit, which stores key names encrypted; here
        /// PlayerPrefs.HasKey and this method therefore agree on every key.
        /// </summary>
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
        public static void Save() => PlayerPrefs.Save();
    }
}
