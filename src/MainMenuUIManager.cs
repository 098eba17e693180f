/*
 * Main menu screen: shows the coin balance, keeps it current through GameManager.OnCoinsUpdated,
 * pops up the shop, and loads the single-player, multiplayer and options scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainMenuUIManager : MonoBehaviour
{
	[SerializeField]
	private Text _coinsTxt;
    public GameObject shop;

	private void Start ()
	{
        _coinsTxt.GetComponent<UIArabic>().SetText(GameManager.Instance.Coins.ToString(), GameManager.Instance.Coins.ToString());
        // OnDestroy removes this handler again.
        GameManager.Instance.OnCoinsUpdated += UpdateCoinsText;

    }

    public void ToSHop()
    {
        // Starts at half size and tweens to full over 0.3 s for a pop-in effect.
        shop.transform.localScale =  new Vector3(0.5f, 0.5f, 0.5f);
        shop.SetActive(true);
        LeanTween.scale(shop, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutBack);
    }

	public void StartSinglePlayer()
	{
        SceneManager.LoadScene(GameManager.Scene_LevelSelection);
	}

	public void StartMuliplayer()
	{
        SceneManager.LoadScene(GameManager.Scene_MultiplayerLobby);
	}

	private void UpdateCoinsText(int coins)
	{
		// Sets the Text directly, unlike Start, which goes through UIArabic.
		_coinsTxt.text = coins.ToString();
	}

	public void Options()
	{
		SceneManager.LoadScene(GameManager.Scene_Options);
	}

	private void OnDestroy()
	{
		GameManager.Instance.OnCoinsUpdated -= UpdateCoinsText;
	}
}
