/*
 * Runs the options screen: language switch, coin display, rate, help and reset panels,
 * leaderboard, and an ad button that gives coins. The language buttons always have the current
 * language's button disabled. Each language path writes the coin label its own way, with ArabicFix
 * for Arabic and the plain text for English.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Options : MonoBehaviour {

	public Button reset;
	public Button langauge_ar;
	public Button langauge_en;
	[SerializeField]
	private Text _coinsTxt;
	public GameObject RatePanel;
	public GameObject resetPanel;
	public GameObject helpPanel;
	void Start () {
		// The same coin string is passed for both languages here, without ArabicFix.
		_coinsTxt.GetComponent<UIArabic> ().SetText (GameManager.Instance.Coins.ToString(), GameManager.Instance.Coins.ToString());
		if (UIArabic.currentLangauge == Langauge.Arabic) {
			langauge_ar.interactable = false;
			langauge_en.interactable = true;
		} else {
			langauge_ar.interactable = true;
			langauge_en.interactable = false;
		}
        // The result of this readiness check is discarded.
        Advertisement.IsReady();
    }

	public void ArabicOn(){
		UIArabic.Raise_ChangeLangage (Langauge.Arabic);
		langauge_ar.interactable = false;
		langauge_en.interactable = true;
		// The English argument is left empty, and the Arabic one is the ArabicFix-processed coin
		// count.
		_coinsTxt.GetComponent<UIArabic> ().SetText (ArabicFix.Fix(GameManager.Instance.Coins.ToString()), "");
	}
	public void English(){
		UIArabic.Raise_ChangeLangage (Langauge.English);
		langauge_ar.interactable = true;
		langauge_en.interactable = false;
		_coinsTxt.text = GameManager.Instance.Coins.ToString();
	}
	public void OpenRatePanel()
	{
		RatePanel.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		RatePanel.SetActive(true);
		LeanTween.scale (RatePanel, Vector3.one, 0.30f).setEase (LeanTweenType.easeInOutBack);

	}
	public void CloseRatePanel()
	{
		LeanTween.scale(RatePanel, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack).setOnComplete(() => {  RatePanel.SetActive(false); });

	}
	public void OpenHelpPanel()
	{
		helpPanel.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		helpPanel.SetActive(true);
		LeanTween.scale (helpPanel, Vector3.one, 0.30f).setEase (LeanTweenType.easeInOutBack);

	}
	public void CloseHelpPanel()
	{
		LeanTween.scale(helpPanel, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack).setOnComplete(() => {  helpPanel.SetActive(false); });

	}
	public void Back(){

		SceneManager.LoadScene (GameManager.Scene_MainMenu);
	}

	public void ResetButtonClicked()
	{
		resetPanel.gameObject.SetActive(true);
	}

	public void DoReset ()
	{
		// Clears coins and the zero-questions counter first, then the label, then the stored data.
		// SetOffset on the TxtParser found by the "Manager" tag runs last.
		GameManager.Instance.Coins = 0;
		GameManager.Instance.zeroquestionsCounter=0;
		if (UIArabic.currentLangauge == Langauge.Arabic)
			_coinsTxt.GetComponent<UIArabic> ().SetText ("۰" , "");
		else
			_coinsTxt.text = GameManager.Instance.Coins.ToString ();
		GameManager.Instance.ResetData (true,QuestionCategory.Euro2016, QuestionSubCategory.None);
		resetPanel.gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("Manager").GetComponent <TxtParser>().SetOffset ();
	}
	public void CloseResetPanel() {
		resetPanel.gameObject.SetActive (false);
	}

	public void ShowLeadrBoard(){
		GameManager.Instance.ShowLEaderboard ();
	}

	public void WatchAD(GameObject obj){
		// Pulses the object to half size and back once over 2 seconds per leg.
		LeanTween.scale(obj,Vector3.one / 2 , 2f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);
		if (Advertisement.IsReady())
		{
			Advertisement.Show();
		}
		// The 500 coins are added whether or not an ad was ready and shown.
		GameManager.Instance.Coins += 500;
		if (UIArabic.currentLangauge == Langauge.Arabic)
			_coinsTxt.GetComponent<UIArabic> ().SetText (ArabicFix.Fix(GameManager.Instance.Coins.ToString()), "");
		else
			_coinsTxt.text = GameManager.Instance.Coins.ToString();
		
	}


}
