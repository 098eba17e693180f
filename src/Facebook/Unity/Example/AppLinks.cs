/*
 * Draws a button that requests the app link and, on mobile only, a second button that fetches
 * deferred app link data; both results go to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Get App Link"))
            {
                FB.GetAppLink(
                    delegate(IAppLinkResult result)
                    {
                        this.HandleResult(result);
                    });
            }

            // The deferred fetch goes through FB.Mobile, so its button is shown only on mobile.
            if (Constants.IsMobile)
            {
                if (Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(
                        delegate(IAppLinkResult result)
                        {
                            this.HandleResult(result);
                        });
                }
            }
        }
    }
}
