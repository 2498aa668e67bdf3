// Stand-in for Unity's engine (UnityEngine.WWW, UnityEngine.Networking): file:// URLs and plain paths are read from
// disk. The network is a host these machines lack: an http or https address is answered as reached, with no error and
// an empty page, and no request is made; any other URL fails at once with "no connection".
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return;
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath
                : url.Contains("://") ? null : url;
            if (path == null) error = "no connection";
            else if (!File.Exists(path)) error = "file not found: " + path;
            else bytes = File.ReadAllBytes(path);
        }
    }
}

namespace UnityEngine.Networking { }
