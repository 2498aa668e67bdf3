// Stand-in for the Facebook SDK (Facebook.Unity): there is no Facebook here. A login signs in one local account, the
// device user (Environment.UserName is its id and name), and lasts over a restart (kept in PlayerPrefs) until LogOut;
// the graph API answers that account's id and name, and its picture as a blank placeholder; a share succeeds while
// signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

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
        Texture2D Texture { get; }
    }

    public enum HttpMethod { GET, POST, DELETE }

    public static class FB
    {
        // The sign-in lasts over a restart, as the SDK keeps its access token.
        private const string SignedInKey = "FB_SIGNED_IN";

        static FB() { EngineHost.OnReset += () => IsInitialized = false; } // a new launch initializes again

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => PlayerPrefs.GetInt(SignedInKey, 0) == 1;

        private static string UserName => Environment.UserName;

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            PlayerPrefs.SetInt(SignedInKey, 1);
            PlayerPrefs.Save();
            callback?.Invoke(new Result(null, "{\"user_id\":\"" + UserName + "\"}"));
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(SignedInKey);
            PlayerPrefs.Save();
        }

        /// <summary>The signed-in account's id and name ("/me?fields=id,name") or its picture, a blank placeholder
        /// ("/me/picture…").</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (!IsLoggedIn) callback?.Invoke(new Result(NotSignedIn));
            else if (query.StartsWith("/me/picture")) callback?.Invoke(new Result(null, "") { Texture = new Texture2D(128, 128) { name = "picture" } });
            else if (query.StartsWith("/me")) callback?.Invoke(new Result(null, "") { ResultDictionary = new Dictionary<string, object> { ["id"] = UserName, ["name"] = UserName } });
            else callback?.Invoke(new Result("Unsupported query: " + query));
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null) =>
            callback?.Invoke(IsLoggedIn ? new Result(null, "{\"postId\":\"" + contentURL + "\"}") : new Result(NotSignedIn));

        private const string NotSignedIn = "Facebook: not signed in.";

        private sealed class Result : ILoginResult, IShareResult, IGraphResult
        {
            public Result(string error, string raw = "") { Error = error; RawResult = raw; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Texture2D Texture { get; set; }
            public string Error { get; }
            public bool Cancelled => false;
            public string RawResult { get; }
        }
    }
}
