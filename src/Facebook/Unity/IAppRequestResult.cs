using System.Collections;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result of sending an app request. RequestID and To are filled only when the send succeeds.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets or sets the request id.
        /// will be set if the request was successful and the user is going to
        /// accept / decline the notification.
        /// </summary>
        /// <value>The request id.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets the To parameter (the Facebook IDs of the people the app request
        /// was sent to)
        /// will be set on success.
        /// </summary>
        IEnumerable<string> To { get; }
    }
}
