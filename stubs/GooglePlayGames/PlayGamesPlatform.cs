// Stands in for Google Play Games (GooglePlayGames): activating it lets Social sign in; the leaderboard UI is logged, and only for a signed-in player.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        internal static bool Activated;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>
        /// The configuration is ignored here, where Play Games keeps it for the client that
        /// Activate then uses.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Activated = true;
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long score;
            if (!UnityEngine.Social.SignedIn)
                UnityEngine.Debug.Log("Leaderboard " + leaderboardId + ": no player signed in");
            else
                UnityEngine.Debug.Log("Leaderboard " + leaderboardId + ": "
                    + (UnityEngine.Social.Scores.TryGetValue(leaderboardId, out score) ? score.ToString() : "no score"));
        }
    }
}
