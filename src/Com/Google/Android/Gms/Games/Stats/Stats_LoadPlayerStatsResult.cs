using UnityEngine;


namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// A result of loading player stats; getPlayerStats never returns null, even when the status is
	/// a failure.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		/**
     * @return A PlayerStats. The PlayerStats will never be null.
     */
		PlayerStats getPlayerStats ();
	}
}
