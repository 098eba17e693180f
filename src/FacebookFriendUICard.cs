/*
 * Fills one friend-list row with a Facebook picture, a name and an online indicator. Clicking the
 * challenge button of an online friend sends a challenge request through GSManager, using the
 * stored ids.
 */
using GameSparks.Api.Messages;
using UnityEngine;
using UnityEngine.UI;

public class FacebookFriendUICard : MonoBehaviour
{
    [SerializeField]
    private Image _profilePicture;
    [SerializeField]
    private UIArabic _nameTxt;
    [SerializeField]
    private Image _state;

    [SerializeField]
    private Color _onlineColor;

    [SerializeField]
    private Button _ChallengeBtn;

    private string _userId;
    private string _name;
    private string _facebookId;

    public void FillCardUI(string userId, string facebookId, string name, bool isOnline)
    {
        _userId = userId;
        _name = name;
        _facebookId = facebookId;

        // The picture appears only when the download returns a sprite. Until then the image keeps
        // its previous state.
        GameManager.Instance.TextureDownloader.GetImage("https://graph.facebook.com/" + facebookId + "/picture?width=210&height=210", (Sprite picture) =>
            {
                if (picture != null)
                {
                    _profilePicture.sprite = picture;
                    _profilePicture.gameObject.SetActive(true);
                }
            }
            );
        _nameTxt.OnInputFieldValueChanged(name);
        // Offline friends keep the prefab's state colour and button setup, and get no challenge
        // listener. Calling this twice for an online friend adds a second listener.
        if (isOnline)
        {
            _state.color = _onlineColor;
            _ChallengeBtn.onClick.AddListener(Challenge);
            _ChallengeBtn.interactable = true;
        }
    }
    void Challenge ()
    {
        GSManager.Instance.ChallengeUser(_userId,_name,true,_facebookId);
    }
}
