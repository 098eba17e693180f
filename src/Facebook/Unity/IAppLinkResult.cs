using System.Collections;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Deep-link data from the link that opened the app. The fields can be empty if there was no
    /// link.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// URL that the game has been launched or navigated to with.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Data extracted from a Facebook link.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Referal Data
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Extra information (e.g. from Facebook link) passed in the deep link payload.
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}
