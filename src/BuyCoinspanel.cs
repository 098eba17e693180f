/*
 * Pops up a panel offering coins for watching a rewarded video, with a link to the shop. Open
 * stores an optional ad-result callback, and ShowRewardedAd later hands it to the ad service. When
 * no callback was given, HandleShowResult is used instead, and it grants the reward itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class BuyCoinspanel : MonoBehaviour
{
    public Text _coinsTxt;
    private Action<ShowResult> AdCallback;
    public GameObject shop;
    /// <summary>
    /// The callback stays stored until the next Open, so a later ShowRewardedAd reuses it. Passing
    /// null selects the built-in HandleShowResult.
    /// </summary>
    public void Open(Action<ShowResult> callback = null)
    {
        AdCallback = callback;
        // Starts at half size so the tween to full scale gives a pop-in effect.
        gameObject.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
        gameObject.SetActive(true);
        LeanTween.scale (this.gameObject, Vector3.one, 0.30f).setEase(LeanTweenType.easeInOutBack);
    }
    public void Close()
    {
		// The panel is deactivated only after the shrink tween finishes, so it stays visible while
		// shrinking.
		LeanTween.scale (this.gameObject, Vector3.zero, 0.3f).setEase (LeanTweenType.easeInOutBack).setOnComplete(() => { this.gameObject.SetActive(false); });
        
    }
	public void ToSHop()
	{
		Close ();
		shop.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		shop.SetActive(true);
		LeanTween.scale(shop, Vector3.one, 0.30f).setEase(LeanTweenType.easeInOutBack);
	}
    public void ShowRewardedAd()
    {
        Close();
        Debug.Log("KO");
        // If no rewarded video is ready, the panel is still closed and no reward or callback
        // follows.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = AdCallback != null ? AdCallback : HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }


    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Grants 100 coins, but only on a fully watched ad. The coin label is refreshed
                // here only when the Arabic language is active.
                GameManager.Instance.Coins += 100;
                if (UIArabic.currentLangauge == Langauge.Arabic)
                    _coinsTxt.GetComponent<UIArabic>().SetText(GameManager.Instance.Coins.ToString(),"");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }



}
