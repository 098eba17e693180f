using UnityEngine;


namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// Binding to the Play Games stats API. The stats call may return cached data when no network
	/// request can be made.
	/// </summary>
	public interface Stats
	{
		/**
     * An asynchronous call to retrieve the stats for this user. 
     *
     * <p>This method trigger a network request for new stats. If a network request is not possible or fails, 
     * the method will return the latest stats that have been cached on this device.
     *
     * @param apiClient GoogleApiClient that is connected to the Games.Api
     * @param forceReload If true, this call will clear any locally cached data and attempt to fetch the latest
     *                    data from the server. This value should only be used sparingly to refresh stale data
     *                    if the player explicitly takes an action to refresh their stats. This method may treat
     *                    the player as having made requests for the purposes of quota checking.
     * @return An asynchronous call that can be pending regarding the player's stats.
     * @throws IllegalArgumentException if apiclient is not connected to the Games.API
     */
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
