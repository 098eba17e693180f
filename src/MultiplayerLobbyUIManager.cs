using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The lobby's own screen: its challenge popup follows GSManager while the lobby is open.
/// </summary>
public class MultiplayerLobbyUIManager : MonoBehaviour
{
    [SerializeField]
    private ChallengePopup challengePopup;

    private void Start()
    {
        challengePopup.BindHandlers();
    }

    private void OnDestroy()
    {
        challengePopup.UnbindNotification();
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene(GameManager.Scene_MainMenu);
    }
}
