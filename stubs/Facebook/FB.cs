// Stands in for the Facebook SDK (Facebook.Unity) beside the parts in src/Facebook, and for its picture host: signed in when FB_USER_ID and FB_USER_NAME are set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using GameSparks.Core;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    internal class Result : ILoginResult, IGraphResult, IAccessTokenRefreshResult, IAppLinkResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get; set; } = "";
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string Url { get; set; } = "";
        public string TargetUrl { get; set; } = "";
        public string Ref { get; set; } = "";
        public IDictionary<string, object> Extras { get; set; } = new Dictionary<string, object>();

        public Result(Dictionary<string, object> values)
        {
            ResultDictionary = values;
            RawResult = JsonSerializer.Serialize(values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public Result(string error)
        {
            Error = error;
        }
    }

    public static class FB
    {
        static int tokens;

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(Action onInitComplete)
        {
            // The callback runs at once, inside Init, whereas the SDK calls it later, once it has
            // finished initializing.
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The permissions are ignored and no login dialog shows: without FB_USER_ID and
            // FB_USER_NAME the login comes back cancelled, else signed in with a fresh token.
            if (UserId == null)
                callback(new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true });
            else
                callback(NewToken());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn)
                callback(new Result("Not logged in"));
            else if (query.Split('?')[0] != "/me")
                callback(new Result("Unknown query: " + query));
            else
                callback(new Result(new Dictionary<string, object> { { "id", UserId }, { "name", Environment.GetEnvironmentVariable("FB_USER_NAME") } }));
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // The link comes from FB_APP_LINK, not from the way the app was opened.
            string link = Environment.GetEnvironmentVariable("FB_APP_LINK") ?? "";
            callback(new Result(new Dictionary<string, object> { { "url", link } }) { Url = link });
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                if (UserId == null)
                    callback(new Result("Not logged in"));
                else
                    callback(NewToken());
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                GetAppLink(callback);
            }
        }

        internal static string UserId
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("FB_USER_ID");
                return string.IsNullOrEmpty(id) || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FB_USER_NAME")) ? null : id;
            }
        }

        static Result NewToken()
        {
            AccessToken token = new AccessToken("token-" + UserId + "-" + ++tokens, UserId);
            AccessToken.CurrentAccessToken = token;
            return new Result(new Dictionary<string, object> { { "user_id", token.UserId }, { "access_token", token.TokenString } }) { AccessToken = token };
        }
    }

    /// <summary>Facebook's picture host, answering WWW: a blank 210x210 PNG for the user and the backend's players, an error for other ids.</summary>
    static class Pictures
    {
        const string Host = "https://graph.facebook.com/";
        static readonly byte[] Blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAANIAAADSAQAAAAAX4qPvAAAAKklEQVR42u3JMQ0AAAwDoPo33SqYgCXwkt7inHPOOeecc84555xzzj27AfvkESUM7un/AAAAAElFTkSuQmCC");

#pragma warning disable CA2255 // the stand-ins are one library the host loads: registering at load is meant
        [ModuleInitializer]
        internal static void Register()
        {
            WWW.Answer = url =>
            {
                if (!url.StartsWith(Host)) return null;
                string id = url.Substring(Host.Length).Split('/')[0];
                bool known = id != "" && (id == FB.UserId || Backend.Players.Any(p => p.ExternalIds.GetString("FB") == id));
                return known ? (Blank, null) : (null, "404 Not Found");
            };
        }
    }
}
