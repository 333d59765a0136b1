// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in stand-in, no network.
// The signed-in account comes from env FB_STANDIN_USER="id,first,last,email" (read at each login);
// unset means the user cancels the login. Callbacks run at once, on the caller's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        internal AccessToken(string userId) { UserId = userId; }
    }

    public static class FB
    {
        class Result : ILoginResult, IGraphResult
        {
            public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
            public Texture2D Texture { get; set; }
        }

        static string[] account; // id, first, last, email of the signed-in account

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string user = Environment.GetEnvironmentVariable("FB_STANDIN_USER");
            if (string.IsNullOrWhiteSpace(user))
            {
                account = null;
                AccessToken.CurrentAccessToken = null;
                callback?.Invoke(new Result());
                return;
            }
            string[] parts = user.Split(',');
            account = new string[4];
            for (int i = 0; i < 4; i++) account[i] = i < parts.Length ? parts[i].Trim() : "";
            AccessToken.CurrentAccessToken = new AccessToken(account[0]);
            callback?.Invoke(new Result());
        }

        // Answers /me, /me/likes and /me/picture (a blank placeholder texture of the width and height asked) for the
        // signed-in account; anything else comes back empty. Offline, a request fails: no result dictionary.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var r = new Result();
            string path = query.Split('?')[0].TrimEnd('/');
            if (Application.internetReachability == NetworkReachability.NotReachable)
                r.ResultDictionary = null;
            else if (account != null && path == "/me")
            {
                r.ResultDictionary["id"] = account[0];
                r.ResultDictionary["first_name"] = account[1];
                r.ResultDictionary["last_name"] = account[2];
                r.ResultDictionary["name"] = (account[1] + " " + account[2]).Trim();
                r.ResultDictionary["email"] = account[3];
            }
            else if (account != null && path.StartsWith("/me/likes"))
                r.ResultDictionary["data"] = new List<object>();
            else if (account != null && path == "/me/picture")
            {
                var size = query.Split('?').Last().Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p.Last());
                r.Texture = new Texture2D(int.Parse(size["width"]), int.Parse(size["height"]));
            }
            callback?.Invoke(r);
        }
    }
}
