/*
 * Drives the pop-up for one Facebook friend challenge through its whole life cycle. BindHandlers
 * subscribes to GSManager's challenge-state event and wires the accept and decline buttons. Each
 * state change then resets every control and shows only those that fit the new state. The handler
 * also re-activates the popup. UnbindNotification or OnDestroy removes the subscription, and the
 * isUnbound flag keeps that from happening twice.
 */
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengePopup : MonoBehaviour
{
    [SerializeField]
    private Image profilePicture;
    [SerializeField]
    private UIArabic messageTxt;
    [SerializeField]
    private Button acceptBtn;
    [SerializeField]
    private Button declineBtn;

    [SerializeField]
    private GameObject okBtn;
    [SerializeField]
    private GameObject cancelBtn;

    /// <summary>
    /// Once set to true, later calls to UnbindNotification or OnDestroy skip the unsubscribe.
    /// </summary>
    private bool isUnbound = false;
    /// <summary>
    /// Each call adds another event subscription and another pair of button listeners, so it should
    /// run once per popup.
    /// </summary>
    public void BindHandlers()
    {
        GSManager.Instance.OnChallengeRequestStateChanged += OnChallengeStateChangedHandler;
        acceptBtn.onClick.AddListener(() =>
        {
            // The accept result is ignored here. The following Accepted or Started state event
            // updates the UI instead.
            GSManager.Instance.AcceptChallenge((isAccepted) =>
            {
            });
        
        });

        declineBtn.onClick.AddListener(()=>
        {
            GSManager.Instance.DeclineChallenge(null, null, (isDeclined) =>
            {
                // The popup is hidden only when the decline succeeds. On failure it stays open.
                if(isDeclined)
                {
                    gameObject.SetActive(false);
                }
            });
        });
    }

    void OnChallengeStateChangedHandler(ChallengeRequestState state, string message)
    {
        // Hides every optional control first, so each state below shows only its own controls.
        profilePicture.gameObject.SetActive(false);
        acceptBtn.gameObject.SetActive(false);
        declineBtn.gameObject.SetActive(false);

        okBtn.gameObject.SetActive(false);
        cancelBtn.SetActive(false);

        switch (state)
        {
            case ChallengeRequestState.Sent:
                if (!string.IsNullOrEmpty(GSManager.Instance.ChallengerFBId))
                    GameManager.Instance.TextureDownloader.GetImage("https://graph.facebook.com/" + GSManager.Instance.ChallengerFBId + "/picture?width=210&height=210", (Sprite picture) =>
                   {
                       if (picture != null)
                       {
                           profilePicture.sprite = picture;
                           profilePicture.gameObject.SetActive(true);
                       }
                   }
                );

                messageTxt.SetText("Waiting for " + GSManager.Instance.ChallengerName + " to respond", "تم ارسال طلب التحدي");
                // The sender can cancel while waiting, which goes through CancelChallenge and
                // WithDrawChallenge.
                cancelBtn.SetActive(true);
                break;
            case ChallengeRequestState.Requested:
                if (!string.IsNullOrEmpty(GSManager.Instance.ChallengerFBId))
                    GameManager.Instance.TextureDownloader.GetImage("https://graph.facebook.com/" + GSManager.Instance.ChallengerFBId + "/picture?width=210&height=210", (Sprite picture) =>
                    {
                        if (picture != null)
                        {
                            profilePicture.sprite = picture;
                            profilePicture.gameObject.SetActive(true);
                        }
                    }
                );

                messageTxt.SetText(GSManager.Instance.ChallengerName + " challenges you", GSManager.Instance.ChallengerName + " يتحداك");
                acceptBtn.gameObject.SetActive(true);
                declineBtn.gameObject.SetActive(true);
                break;
            case ChallengeRequestState.Accepted:
                // An accepted state triggers another AcceptChallenge call, this time with no
                // callback.
                GSManager.Instance.AcceptChallenge(null);
                break;
            case ChallengeRequestState.Started:
                SceneManager.LoadScene(GameManager.Scene_MultiplayerGameplay);
                break;
            case ChallengeRequestState.Declined:
                // An empty message means a plain decline. Any non-empty message is shown as the
                // player being in another game.
                if (string.IsNullOrEmpty(message))
                    messageTxt.SetText("Request declined", "تم رفض التحدي");
                else
                    messageTxt.SetText("Player in game", "اللاعب في مباراة");

                okBtn.SetActive(true);
                break;
            case ChallengeRequestState.Expired:
                messageTxt.SetText("Request expired", "انتهت مدة الدعوة");
                okBtn.SetActive(true);
                break;
            case ChallengeRequestState.Failed:
                messageTxt.SetText("Request failed", "لم يتم التحدي");
                okBtn.SetActive(true);
                break;
            case ChallengeRequestState.Withdrawn:
                messageTxt.SetText("Request Canceled", "تم الغاء الدعوة");
                cancelBtn.SetActive(false);
                okBtn.SetActive(true);
                break;
        }
        // Every state ends with the popup active, including the states that end the challenge.
        gameObject.SetActive(true);
    }

    public void CancelChallenge()
    {
        GSManager.Instance.WithDrawChallenge();
    }

    public void UnbindNotification()
    {
        if (!isUnbound) GSManager.Instance.OnChallengeRequestStateChanged -= OnChallengeStateChangedHandler;
        isUnbound = true;
    }

    private void OnDestroy()
    {
        if (!isUnbound) GSManager.Instance.OnChallengeRequestStateChanged -= OnChallengeStateChangedHandler;
        isUnbound = true;
    }
}
