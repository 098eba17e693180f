using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    private InterstitialAd interstitial;

    void Start()
    {
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd("ca-app-pub-interstitial");
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Shows the loaded interstitial unless the No-ads purchase set "noads", then loads the next.
    /// </summary>
    public void ShowAds()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1)
            return;
        if (interstitial != null && interstitial.IsLoaded())
            interstitial.Show();
        RequestInterstitial();
    }
}
