/*
 * Connects the player to GameSparks and passes backend messages on to screens as events. Awake
 * makes this the global instance and gives each backend message type a handler. Once GameSparks
 * reports itself available, SignIn logs in through Facebook or by device and keeps the user id. A
 * found match makes this side send a challenge in selectedCategory, while an issued challenge
 * records the sender and waits for accept or decline. When the challenge starts, its script data
 * gives the questions and the turn, and SubmitAnswer plus the turn and end messages pass
 * correctness and scores to listeners through challengeId, challengerId and isChallenger, which
 * hold only the latest challenge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// Each value is raised through SetState, either from a backend message handler set in Awake or
/// from a request's response.
/// </summary>
public enum ChallengeRequestState { Sent, Requested, Accepted, Started, Declined, Expired, Failed, Withdrawn }

public enum GSResgisterationResponse { Succeeded, DisplayNameTaken, Failed }

/// <summary>
/// The multiplayer client over the GameSparks backend: sign-in, matchmaking and one challenge at a
/// time, told to the screens through its events.
/// </summary>
public class GSManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance; other scripts such as the gameplay screen reach
    /// the client through it.
    /// </summary>
    public static GSManager Instance { get; private set; }

    public event Action<bool> OnGameSparksConnectionStatusChanged;
    public event Action OnMatchFound;
    public event Action OnMatchNotFound;
    public event Action<ChallengeRequestState, string> OnChallengeRequestStateChanged;
    /// <summary>
    /// Carries whether the opponent's answer was correct.
    /// </summary>
    public event Action<bool> OnChallengeTurnTaken;
    /// <summary>
    /// Arguments are this player's score, the opponent's score, whether it is a draw, and whether
    /// the last answer was correct, all read from the end message's script data.
    /// </summary>
    public event Action<int, int, bool, bool> OnChallengeEnded;

    public string DisplayName { get; private set; }
    public string FBUserName { get; private set; }
    public string FBPlayerId { get; private set; }
    /// <summary>The other player of the current challenge, whoever sent it.</summary>
    public string ChallengerName { get; private set; }
    public string ChallengerFBId { get; private set; }
    public bool IsFacebookChallenge { get; private set; }
    public bool IsMyTurn { get; private set; }
    /// <summary>
    /// Sent as the category when this side issues a challenge, and overwritten from the challenge's
    /// script data when a challenge starts.
    /// </summary>
    public QuestionCategory selectedCategory;
    /// <summary>The match's question numbers, each with its question from the category's data.</summary>
    public List<KeyValuePair<int, QuestionClass>> questions;

    /// <summary>
    /// Set only after a sign-in without errors; used to skip this player among match participants
    /// and to tell whose turn it is.
    /// </summary>
    private string userId;
    private string challengeId;
    private string challengerId;
    /// <summary>
    /// True after this side sent the challenge, false after receiving one; AcceptChallenge skips
    /// the request when true.
    /// </summary>
    private bool isChallenger;

    /// <summary>
    /// The listeners are static, so a later GSManager's Awake replaces these handlers; won and lost
    /// both report no draw, leaving the outcome to the scores.
    /// </summary>
    void Awake()
    {
        Instance = this;
        GS.GameSparksAvailable = OnAvailable;
        MatchFoundMessage.Listener = OnMatchFoundMessage;
        MatchNotFoundMessage.Listener = message => OnMatchNotFound?.Invoke();
        ChallengeIssuedMessage.Listener = OnChallengeIssued;
        ChallengeAcceptedMessage.Listener = message => SetState(ChallengeRequestState.Accepted);
        ChallengeStartedMessage.Listener = OnChallengeStarted;
        ChallengeDeclinedMessage.Listener = message => SetState(ChallengeRequestState.Declined, message.Message ?? string.Empty);
        ChallengeExpiredMessage.Listener = message => SetState(ChallengeRequestState.Expired);
        ChallengeWithdrawnMessage.Listener = message => SetState(ChallengeRequestState.Withdrawn);
        ChallengeTurnTakenMessage.Listener = OnTurnTaken;
        ChallengeWonMessage.Listener = message => OnEnded(message.ScriptData, false);
        ChallengeLostMessage.Listener = message => OnEnded(message.ScriptData, false);
        ChallengeDrawnMessage.Listener = message => OnEnded(message.ScriptData, true);
    }

    /// <summary>
    /// Runs on every change of availability, so each reconnect signs in again.
    /// </summary>
    private void OnAvailable(bool isAvailable)
    {
        OnGameSparksConnectionStatusChanged?.Invoke(isAvailable);
        if (isAvailable)
            SignIn();
    }

    /// <summary>Signs in with Facebook when it can, keeping its id and name, else by device.</summary>
    private void SignIn()
    {
        // Login starts only after FB.Init completes; if it fails or is cancelled, FB.IsLoggedIn is
        // false and the device sign-in is used instead.
        FB.Init(() => FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            if (!FB.IsLoggedIn)
            {
                new DeviceAuthenticationRequest().Send(OnAuthenticated);
                return;
            }
            FBPlayerId = result.AccessToken.UserId;
            // The name lookup is not awaited before the GameSparks sign-in, so FBUserName may
            // still be null when screens read it; on success it is also saved under fbname in
            // PlayerPrefs.
            FB.API("/me", HttpMethod.GET, me =>
            {
                if (string.IsNullOrEmpty(me.Error))
                {
                    FBUserName = me.ResultDictionary["name"] as string;
                    PlayerPrefs.SetString("fbname", FBUserName);
                }
            });
            new FacebookConnectRequest().SetAccessToken(result.AccessToken.TokenString).Send(OnAuthenticated);
        }));
    }

    /// <summary>
    /// On errors the previous userId and DisplayName are kept.
    /// </summary>
    private void OnAuthenticated(AuthenticationResponse response)
    {
        if (!response.HasErrors)
        {
            userId = response.UserId;
            DisplayName = response.DisplayName;
        }
    }

    private void SetState(ChallengeRequestState state, string message = "")
    {
        OnChallengeRequestStateChanged?.Invoke(state, message);
    }

    /// <summary>
    /// The callback only reports whether the request was accepted; the outcome arrives later as a
    /// match found or match not found message.
    /// </summary>
    public void FindMatch(Action<bool> callback)
    {
        new MatchmakingRequest().Send(response => callback(!response.HasErrors));
    }

    public void CancelMatchFinding(Action<bool> callback)
    {
        new MatchmakingRequest().SetAction("cancel").Send(response => callback(!response.HasErrors));
    }

    /// <summary>A match found leads to our challenge to the other participant, in the selected category.</summary>
    private void OnMatchFoundMessage(MatchFoundMessage message)
    {
        OnMatchFound?.Invoke();
        // Takes the first participant whose id differs from ours; First throws if there is none.
        var player = message.Participants.First(p => p.Id != userId);
        ChallengeUser(player.Id, player.DisplayName, false, null);
    }

    /// <summary>
    /// The opponent is stored before sending so that Rematch and the gameplay screen can use it;
    /// the challenge id comes only in the response and is stored even when that response has
    /// errors.
    /// </summary>
    public void ChallengeUser(string userId, string name, bool isFacebook, string fbId)
    {
        challengerId = userId;
        ChallengerName = name;
        IsFacebookChallenge = isFacebook;
        ChallengerFBId = fbId;
        isChallenger = true;
        new CreateChallengeRequest()
            .SetUsersToChallenge(new List<string> { userId })
            .SetScriptData(new GSData().Add("category", selectedCategory.ToString()))
            .Send(response =>
            {
                challengeId = response.ChallengeInstanceId;
                SetState(response.HasErrors ? ChallengeRequestState.Failed : ChallengeRequestState.Sent);
            });
    }

    /// <summary>
    /// The sender's Facebook id is read from its external ids under FB, and its presence alone
    /// marks the challenge as a Facebook one.
    /// </summary>
    private void OnChallengeIssued(ChallengeIssuedMessage message)
    {
        challengeId = message.Challenge.ChallengeId;
        challengerId = message.Challenge.Challenger.Id;
        ChallengerName = message.Challenge.Challenger.DisplayName;
        ChallengerFBId = message.Challenge.Challenger.ExternalIds.GetString("FB");
        IsFacebookChallenge = !string.IsNullOrEmpty(ChallengerFBId);
        isChallenger = false;
        SetState(ChallengeRequestState.Requested);
    }

    /// <summary>On the challenger's side the challenge is already ours, so there is nothing to accept.</summary>
    public void AcceptChallenge(Action<bool> callback)
    {
        if (isChallenger)
        {
            callback?.Invoke(true);
            return;
        }
        new AcceptChallengeRequest().SetChallengeInstanceId(challengeId).Send(response => Answered(response, callback));
    }

    /// <summary>A null challengeInstanceId declines the pending challenge; a null message sends none.</summary>
    public void DeclineChallenge(string challengeInstanceId, string message, Action<bool> callback)
    {
        new DeclineChallengeRequest().SetChallengeInstanceId(challengeInstanceId ?? challengeId).SetMessage(message).Send(response => Answered(response, callback));
    }

    /// <summary>
    /// A failure is reported both as the Failed state and as false to the caller; success reaches
    /// only the callback.
    /// </summary>
    private void Answered(GSResponse response, Action<bool> callback)
    {
        if (response.HasErrors)
            SetState(ChallengeRequestState.Failed);
        callback?.Invoke(!response.HasErrors);
    }

    /// <summary>
    /// On success the Withdrawn state is raised here directly from the response.
    /// </summary>
    public void WithDrawChallenge()
    {
        new WithdrawChallengeRequest().SetChallengeInstanceId(challengeId).Send(response =>
            SetState(response.HasErrors ? ChallengeRequestState.Failed : ChallengeRequestState.Withdrawn));
    }

    /// <summary>
    /// Enum.Parse throws if the category string is not a QuestionCategory name. The question list
    /// keeps the script data's order, which is the order of play: numbers [3, 7] become pairs (3,
    /// question 3) and (7, question 7).
    /// </summary>
    private void OnChallengeStarted(ChallengeStartedMessage message)
    {
        var data = message.Challenge.ScriptData;
        selectedCategory = (QuestionCategory)Enum.Parse(typeof(QuestionCategory), data.GetString("category"));
        questions = data.GetIntList("questions")
            .Select(n => new KeyValuePair<int, QuestionClass>(n, GameManager.Instance.GetQuestionForMultiplayer(selectedCategory, n)))
            .ToList();
        // It is our turn when the backend names this user as the next player.
        IsMyTurn = message.Challenge.NextPlayer == userId;
        SetState(ChallengeRequestState.Started);
    }

    /// <summary>Sends whether the answer (1 to 4, 0 for none) is the question's own answer.</summary>
    public void SubmitAnswer(int questionNumber, int answer, Action<bool> callback)
    {
        // Correctness is worked out here against the question's answer field and only 1 or 0 is
        // sent; First throws if the number is not in questions.
        bool isCorrect = questions.First(q => q.Key == questionNumber).Value.answer == answer;
        new LogChallengeEventRequest().SetChallengeInstanceId(challengeId).SetEventAttribute("correct", isCorrect ? 1 : 0).Send(response =>
        {
            // The turn passes only when the backend accepted the event.
            if (!response.HasErrors)
                IsMyTurn = false;
            callback(!response.HasErrors);
        });
    }

    private void OnTurnTaken(ChallengeTurnTakenMessage message)
    {
        // A turn message means the opponent moved, so the turn comes back to us; .Value throws if
        // correct is missing from the script data.
        IsMyTurn = true;
        OnChallengeTurnTaken?.Invoke(message.ScriptData.GetBoolean("correct").Value);
    }

    private void OnEnded(GSData data, bool isDraw)
    {
        // Each .Value throws if that key is missing from the script data.
        OnChallengeEnded?.Invoke(data.GetInt("score").Value, data.GetInt("opponentScore").Value, isDraw, data.GetBoolean("correct").Value);
    }

    public void Rematch()
    {
        // Sends a new challenge to the stored opponent in the current selectedCategory, with this
        // side as challenger.
        ChallengeUser(challengerId, ChallengerName, IsFacebookChallenge, ChallengerFBId);
    }
}
