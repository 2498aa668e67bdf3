// Stand-in for Unity's engine (UnityEngine): Resources and TextAsset, read from "<DataPath>/Resources/..."
// through EngineHost.LoadAsset.
using System;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => EngineHost.LoadAsset("Resources/" + path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
        /// <summary>
        /// Re-encodes the text as UTF-8, where Unity returns the file's raw bytes.
        /// </summary>
        public byte[] bytes => Encoding.UTF8.GetBytes(m_Text);
        public override string ToString() => m_Text;
    }
}
