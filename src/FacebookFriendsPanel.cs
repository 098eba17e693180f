/*
 * Lists the player's game friends each time the panel is enabled. It also records which category a
 * challenge will use. The server response replaces the list, clearing the container and then
 * adding one card per friend.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameSparks.Api.Requests;

public class FacebookFriendsPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform friendsContainer;

	[SerializeField]
	private FacebookFriendUICard friendUICard;

	[SerializeField]
	private Toggle euro2016Toggle;

	private void UpdateFriends()
    {
		new ListGameFriendsRequest().Send((response) =>
        {
			// Old cards are cleared only when the response arrives, so the previous list stays
			// visible while the request is in flight.
			foreach (Transform child in friendsContainer)
				Destroy(child.gameObject);

			foreach (var friend in response.Friends)
			{
				var instance = Instantiate(friendUICard);
				instance.transform.SetParent(friendsContainer);
				instance.transform.localScale = Vector3.one;
				instance.FillCardUI(friend.Id,friend.ExternalIds.GetString("FB"),friend.DisplayName, (bool)friend.Online);
			}
		});
	}

	public void OnCategoryChanged() {
		// A toggle that is on selects Euro2016, and off selects Copa.
		GSManager.Instance.selectedCategory = euro2016Toggle.isOn? QuestionCategory.Euro2016 : QuestionCategory.Copa;
	}
    private void OnEnable()
    {
		UpdateFriends();
    }

	
}
