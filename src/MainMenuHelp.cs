/*
 * Opens and closes the main-menu help panel. It also gives coins from a button that plays an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class MainMenuHelp : MonoBehaviour
{
	public GameObject helpPanel;

    [SerializeField]
    private Text _coinsTxt;
	
	void Start()
	{
        // The result of this readiness check is discarded.
        Advertisement.IsReady ();
	}


    public void OpenHelpPanel()
    {
		helpPanel.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		helpPanel.SetActive(true);
		LeanTween.scale (helpPanel, Vector3.one, 0.30f).setEase (LeanTweenType.easeInOutBack);
       
    }
    public void CloseHelpPanel()
    {
		LeanTween.scale(helpPanel, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack).setOnComplete(() => { helpPanel.SetActive(false); });
      
    }
	public void ShowAD(GameObject obj){
		// Pulses the pressed object to half size and back once over 2 seconds per leg.
		LeanTween.scale(obj,Vector3.one / 2 , 2f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);
		if (Advertisement.IsReady())
		{
			Advertisement.Show();
		}
		// The 500 coins are added whether or not an ad was ready and shown.
		GameManager.Instance.Coins += 500;
		if (UIArabic.currentLangauge == Langauge.Arabic)
			_coinsTxt.GetComponent<UIArabic> ().SetText (ArabicFix.Fix (GameManager.Instance.Coins.ToString()), "");
		else
			_coinsTxt.text = GameManager.Instance.Coins.ToString();

	}
}
