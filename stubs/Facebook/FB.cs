// Stand-in for the Facebook SDK (Facebook.Unity): there is no Facebook here, so nobody is ever signed in; a login
// answers through its callback with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        UnityEngine.Texture2D Texture { get; }
    }

    public enum HttpMethod { GET, POST, DELETE }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => false;

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            callback?.Invoke(new NotSignedIn());

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null) =>
            callback?.Invoke(new NotSignedIn());

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null) => callback?.Invoke(new NotSignedIn());

        private sealed class NotSignedIn : ILoginResult, IShareResult, IGraphResult
        {
            public IDictionary<string, object> ResultDictionary => null;
            public UnityEngine.Texture2D Texture => null;
            public string Error => "Facebook is not available: not signed in.";
            public bool Cancelled => false;
            public string RawResult => "";
        }
    }
}
