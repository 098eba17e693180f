// Stands in for Google Mobile Ads (GoogleMobileAds.Api): interstitials load at once; each show is counted and logged.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public static int ShownCount;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            ShownCount++;
            UnityEngine.Debug.Log("Interstitial shown");
        }
    }
}
