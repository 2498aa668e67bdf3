// Stand-in for Unity's engine (UnityEngine): Application, as an Android device running the player build.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hugarian = Hungarian
    }

    public static class Application
    {
        /// <summary>
        /// These values are fixed here, while Unity reads them from the running build and device;
        /// OpenURL only logs the address and opens nothing.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => true;
        public static string productName => "CalreVex";
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => EngineHost.Log("OpenURL: " + url);
        public static string dataPath => EngineHost.DataPath;
        public static string persistentDataPath => EngineHost.SavePath;
        public static string streamingAssetsPath => Path.Combine(EngineHost.DataPath, "StreamingAssets");
    }
}
