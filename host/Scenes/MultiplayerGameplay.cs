/*
 * Builds the two-player match screen for MultiplayerGameplayUIManager, writing all its references,
 * costs and award into private fields through Set. PlayerInfo fills the player and challenger
 * fields by prefix, and the answer buttons come from the single-player helper. The waiting panel
 * is the only panel built active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void MultiplayerGameplay()
    {
        var canvas = Obj("Canvas").transform;
        var go = Obj("MultiplayerGameplay", canvas);
        var ui = go.AddComponent<MultiplayerGameplayUIManager>();
        // The prefix makes the field names, so "player" fills playerProfilePictures, playerNameTxt
        // and playerScoreIcon.
        PlayerInfo(ui, canvas, "player", "Player");
        PlayerInfo(ui, canvas, "challenger", "Challenger");

        Set(ui, "timerTxt", Label("Timer", canvas).GetComponent<UIArabic>());
        Set(ui, "questionNumberTxt", Label("QuestionNumber", canvas).GetComponent<UIArabic>());
        Set(ui, "questionImage", Img("Picture", canvas));
        Set(ui, "questionMark", Picture("question_mark"));
        Set(ui, "QuestionTxt", Label("Question", canvas).GetComponent<UIArabic>());
        var canvases = AnswerButtons(canvas, ui.AnswerQuestion, out var answers);
        // The answers start locked, like Remove2 and BackToLobby below.
        canvases.ForEach(group => group.interactable = false);
        // The manager takes UIArabic components, so each answer Text is swapped for the UIArabic
        // on the same object.
        Set(ui, "answersTxt", answers.Select(text => text.GetComponent<UIArabic>()).ToList());
        Set(ui, "answersCanvases", canvases);
        // 2000 matches the "+ 2000" text on the win panel; each hint costs 1000.
        Set(ui, "coinsAward", 2000);
        Set(ui, "sfxAudioSource", go.AddComponent<AudioSource>());
        Set(ui, "sfx", AnswerSounds());

        Set(ui, "coinsIcon", Obj("CoinIcon", canvas));
        Set(ui, "coinsTxt", Label("Coins", canvas).GetComponent<UIArabic>());
        var remove2 = Btn("Remove2", canvas, ui.Remove2);
        remove2.interactable = false;
        Set(ui, "remove2AnswersBtn", remove2);
        Set(ui, "remove2Cost", 1000);
        Set(ui, "solveBtn", Btn("Solve", canvas, ui.Solve));
        Set(ui, "solveCost", 1000);

        var waiting = Engine.Cover(Obj("Waiting", canvas));
        // The waiting message is a child of the active Waiting cover, and its BackToLobby button
        // starts disabled.
        Set(ui, "waitingForPlayerPanel", Label("WaitingForPlayer", waiting.transform, "Waiting for the other player...", "في انتظار اللاعب الآخر...").gameObject);
        var back = Btn("BackToLobby", waiting.transform, ui.BackToLobby);
        back.interactable = false;
        Set(ui, "backToLobbyBtn", back);
        var result = Engine.Cover(Obj("Result", canvas, false));
        Set(ui, "resultPanel", result);
        Set(ui, "resultTxt", Label("ResultText", result.transform).GetComponent<UIArabic>());

        var end = Engine.Cover(Obj("WinLosePanel", canvas, false));
        Set(ui, "winLosePanel", end);
        Set(ui, "winLoseTitle", Label("WinLoseTitle", end.transform).GetComponent<UIArabic>());
        Set(ui, "playerScoreTxt", Label("PlayerScore", end.transform).GetComponent<UIArabic>());
        Set(ui, "challengerScoreTxt", Label("ChallengerScore", end.transform).GetComponent<UIArabic>());
        var award = Obj("WinLoseCoins", end.transform, false);
        Set(ui, "winLoseCoins", award);
        Set(ui, "winLoseCoinsTxt", Label("WinLoseCoinsText", award.transform, "+ 2000", "+ 2000").GetComponent<UIArabic>());
        // This label is empty in both languages and hidden, so Label sets its ChangeTextAtStart to
        // false.
        Set(ui, "winLoseMessageTxt", Label("WinLoseMessage", end.transform, "", "", false).GetComponent<UIArabic>());
        Btn("Rematch", end.transform, ui.Rematch);
        Btn("BackToLobby", end.transform, ui.BackToLobby);
        Btn("BackToMainMenu", end.transform, ui.BackToMainMenu);
        // This is the same popup builder as the lobby's; here the match manager holds the popup.
        Set(ui, "challengePopup", ChallengePopupPanel(canvas));
        var disconnected = Engine.Cover(Obj("DisconnectedPanel", canvas, false));
        Label("DisconnectedText", disconnected.transform, "Connection lost", "انقطع الاتصال");
        Btn("BackToMainMenu", disconnected.transform, ui.BackToMainMenu);
        Set(ui, "disconnectedPanel", disconnected);
    }

    /// <summary>One side's picture with its name under it (in a hidden frame), its name beside and five score icons.</summary>
    static void PlayerInfo(MultiplayerGameplayUIManager ui, Transform canvas, string field, string name)
    {
        var frame = Obj(name + "PictureFrame", canvas, false);
        // One picture per side, inside the frame that starts hidden.
        Set(ui, field + "ProfilePictures", new List<Image> { Img(name + "Picture", frame.transform) });
        var under = Label(name + "Name", frame.transform).GetComponent<UIArabic>();
        // Two name labels with the same name: first the one on the canvas, then the one under the
        // picture.
        Set(ui, field + "NameTxt", new List<UIArabic> { Label(name + "Name", canvas).GetComponent<UIArabic>(), under });
        var icons = new List<Image>();
        // Five score icons, Icon1 to Icon5, placed straight on the canvas.
        for (int i = 1; i <= 5; i++)
            icons.Add(Img(name + "Icon" + i, canvas));
        Set(ui, field + "ScoreIcon", icons);
    }
}
