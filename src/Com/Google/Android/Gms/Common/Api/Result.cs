using UnityEngine;


namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// Base for all Play Services results; a caller checks getStatus before using any other data.
	/// </summary>
	public interface Result
	{
		/**
     * Get the status for this Result.
     */
		Com.Google.Android.Gms.Common.Api.Status getStatus ();
	}
}
