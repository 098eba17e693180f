// Stands in for Unity's Social API (UnityEngine.Social) as served by Google Play Games: scores are kept per board while a player is signed in.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        internal static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        internal static bool SignedIn;

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (SignedIn)
                Scores[board] = score;
            callback(SignedIn);
        }

        class LocalUser : ILocalUser
        {
            // Signs in only once Play Games has been activated.
            public void Authenticate(Action<bool> callback)
            {
                SignedIn = GooglePlayGames.PlayGamesPlatform.Activated;
                if (SignedIn)
                    Debug.Log("Play Games signed in");
                callback(SignedIn);
            }
        }
    }
}
