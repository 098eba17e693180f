/*
 * Builds the lobby: FindMatch and Friends open their panels, and Back returns to the main menu.
 * Set gives each panel's private fields its title, toggle, buttons and list. A friend card built
 * outside the canvas becomes the template from Engine.Prefab. The challenge popup goes to
 * MultiplayerLobbyUIManager, which binds it on Start and unbinds it when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void MultiplayerLobby()
    {
        var canvas = Obj("Canvas").transform;
        var lobby = Obj("Lobby", canvas).AddComponent<MultiplayerLobbyUIManager>();
        // These are declared first so the two buttons' lambdas can capture them; the lambdas read
        // them at tap time, after the panels are assigned below.
        GameObject findPanel = null, friendsPanel = null;
        Btn("FindMatch", canvas, () => findPanel.SetActive(true));
        Btn("Friends", canvas, () => friendsPanel.SetActive(true));
        Btn("Back", canvas, lobby.BackToMainMenu);

        findPanel = Engine.Cover(Obj("FindMatchPanel", canvas, false));
        var find = findPanel.AddComponent<FindMatchPanel>();
        Set(find, "title", Label("FindMatchTitle", findPanel.transform, "Find a match", "ابحث عن مباراة").GetComponent<UIArabic>());
        var categories = Obj("Categories", findPanel.transform);
        Set(find, "categoriesCanvasGroup", categories.AddComponent<CanvasGroup>());
        var euro = Tgl("Euro2016", categories.transform, true);
        // The toggle's new value is ignored; OnCategoryChanged runs on every change.
        euro.onValueChanged.AddListener(isOn => find.OnCategoryChanged());
        Set(find, "euro2016Toggle", euro);
        Set(find, "confirmationBtn", Btn("Find", findPanel.transform, find.FindMatch));
        // Cancel starts inactive, beside the active Find button.
        Set(find, "cancelBtn", Btn("Cancel", findPanel.transform, find.CancelMatch, false));

        friendsPanel = Engine.Cover(Obj("FacebookFriendsPanel", canvas, false));
        var friends = friendsPanel.AddComponent<FacebookFriendsPanel>();
        var friendsEuro = Tgl("Euro2016", friendsPanel.transform, true);
        friendsEuro.onValueChanged.AddListener(isOn => friends.OnCategoryChanged());
        Set(friends, "euro2016Toggle", friendsEuro);
        Set(friends, "friendsContainer", (RectTransform)Obj("FriendsList", friendsPanel.transform).transform);
        // A null parent keeps the template off the canvas.
        var card = Obj("FriendCard", null).AddComponent<FacebookFriendUICard>();
        Set(card, "_profilePicture", Img("FriendPicture", card.transform, false));
        Set(card, "_nameTxt", Label("FriendName", card.transform).GetComponent<UIArabic>());
        Set(card, "_state", Img("OnlineState", card.transform));
        Set(card, "_onlineColor", Color.green);
        var challenge = Btn("Challenge", card.transform);
        // Challenge starts disabled and gets no listener here.
        challenge.interactable = false;
        Set(card, "_ChallengeBtn", challenge);
        Set(friends, "friendUICard", Engine.Prefab(card));
        Btn("Close", friendsPanel.transform, () => friendsPanel.SetActive(false));
        Set(lobby, "challengePopup", ChallengePopupPanel(canvas));
    }

    /// <summary>The inactive challenge popup of the lobby and the match: its screen binds it.</summary>
    static ChallengePopup ChallengePopupPanel(Transform canvas)
    {
        var panel = Engine.Cover(Obj("ChallengePopup", canvas, false));
        var popup = panel.AddComponent<ChallengePopup>();
        Set(popup, "profilePicture", Img("ChallengerPicture", panel.transform, false));
        Set(popup, "messageTxt", Label("ChallengeMessage", panel.transform).GetComponent<UIArabic>());
        // Accept and Decline get no listener here; Ok only hides the panel, and Cancel calls
        // CancelChallenge.
        Set(popup, "acceptBtn", Btn("Accept", panel.transform));
        Set(popup, "declineBtn", Btn("Decline", panel.transform));
        Set(popup, "okBtn", Btn("Ok", panel.transform, () => panel.SetActive(false)).gameObject);
        Set(popup, "cancelBtn", Btn("Cancel", panel.transform, popup.CancelChallenge).gameObject);
        return popup;
    }
}
