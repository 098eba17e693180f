/// <summary>
/// Holds the Google Play leaderboard id and the app's bundle id.
/// </summary>
public static class googleplayserviceCostants{
 public const string leaderboard_top_player="YOUR_LEADERBOARD_ID";
 
 public const string BUNDLE_ID="com.Garvario.Quiz";
 }
