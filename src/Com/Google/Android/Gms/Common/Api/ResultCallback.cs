using UnityEngine;


namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// R must be a Result, so the callback can read its status.
	/// </summary>
	public interface ResultCallback<R> where R: Result
	{

		/**
     * Called when the {@link Result} is ready.
     * @param result The result object.
     */
		void onResult (R arg_Result_1);
	}
}
