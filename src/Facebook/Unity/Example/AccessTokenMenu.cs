/*
 * Draws one button that asks the Facebook SDK to refresh the current access token and passes the
 * outcome to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(
                    delegate(IAccessTokenRefreshResult result)
                    {
                        this.HandleResult(result);
                    });
            }
        }
    }
}
