/*
 * Handles the shop panel's buttons. Buy forwards an item index to the Purchaser on the object
 * tagged Manager, which Start finds. Close shrinks and hides the panel, and WatchAD shows an ad
 * and adds 500 coins.
 */
using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    Purchaser purch;

    // Use this for initialization
    void Start()
    {
        purch = GameObject.FindGameObjectWithTag("Manager").GetComponent<Purchaser>();

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// The int is cast straight to ShopItems, so each button's value must match that enum's
    /// numbering.
    /// </summary>
    public void Buy(int i)
    {
        purch.BuyConsumable((ShopItems)i);
    }
    public void Close()
    {
        // The panel is deactivated only when the 0.3 s scale tween finishes; the lines after this
        // call run immediately.
        LeanTween.scale(this.gameObject, Vector3.zero, 0.3f)
        .setEase(LeanTweenType.easeInOutBack)
        .setOnComplete (()=> 
        {
            this.gameObject.SetActive(false);
            
        });

	    Debug.Log("ASD..:");
            if (Application.loadedLevelName == GameManager.Scene_GamePlay)
            {
	        GameplayUIManager.LazyCheckForCoins();
  	    }
    }
    public void WatchAD()
    {
        GameManager.Instance.ShowAdCo();
        GameManager.Instance.Coins += 500;

        // Refreshes the coin label the same way as Purchaser.UpdateScore.
        if (UIArabic.currentLangauge == Langauge.Arabic)
        {
            GameObject.FindGameObjectWithTag("coin").GetComponent<UIArabic>().SetText(ArabicFix.Fix(GameManager.Instance.Coins.ToString()), string.Empty);
        }

        else
        {
            GameObject.FindGameObjectWithTag("coin").GetComponent<Text>().text = GameManager.Instance.Coins.ToString();
        }


    }
}
