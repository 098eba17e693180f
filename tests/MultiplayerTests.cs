/*
 * Drives the multiplayer lobby and match in two ways. One way feeds typed commands to separate
 * host processes and matches the screens they print. The other runs GSManager and the scenes in
 * this process under Engine.Frame, while Backend's static calls play the other player. The
 * in-process helpers count thirty frames for each second of game time. Because the in-process
 * tests share static engine and backend state, they sit in named xUnit collections, whose tests
 * are not run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the Engine collection with TextureDownloaderTests, so xUnit does not run these tests
/// alongside each other on the shared static engine.
/// </summary>
[Collection("Engine")]
public class MultiplayerTests
{
    const string Lobby = "tap Multiplayer\n";

    [Fact]
    public void FindMatchOpensTheMatchOrAsksToTryAgainAndCancelCloses()
    {
        var found = HostRun.Play(Lobby + "tap FindMatch\ntap Euro2016\nwait 2\nwait 3");
        Assert.Contains("FindMatchTitle: Finding match...\n  tap: Euro2016 [x] | Cancel", found);
        Assert.Contains("Euro2016 [ ]", found);
        Assert.Contains("ChallengeMessage: Waiting for Karim to respond", found);
        var match = HostRun.LastScreen(found);
        Assert.Contains("== MultiplayerGameplay ==\n  PlayerName: Player\n  ChallengerName: Karim\n", match);
        Assert.Matches("QuestionNumber: Question 1\n  Picture: \\[picture u\\d+_\\d\\]\n  Question: UAE Q", match);

        var offline = Path.GetTempFileName();
        File.WriteAllText(offline, "[{ \"id\": \"salma\", \"name\": \"Salma\", \"facebookId\": \"100002\", \"online\": false }]");
        // With only an offline player in the list, the search fails; Find searches again, and
        // Cancel shows the canceling title before the lobby returns.
        var none = HostRun.Play(Lobby + "tap FindMatch\nwait 3\ntap Find\ntap Cancel\nwait 1\ntap FindMatch\ntap Cancel\nwait 1", null, ("GAMESPARKS_PLAYERS", offline));
        Assert.Contains("FindMatchTitle: Match not found, try again\n  tap: Euro2016 [x] | Find |", none);
        Assert.Contains("> tap Find\n== MultiplayerLobby ==\n  FindMatchTitle: Finding match...", none);
        Assert.Contains("> tap Cancel\n== MultiplayerLobby ==\n  FindMatchTitle: Canceling match...", none);
        // Each Cancel tap must have found its button: the output may not contain a no 'Cancel'
        // line.
        Assert.DoesNotContain("no 'Cancel'", none);
        Assert.Equal("== MultiplayerLobby ==\n  tap: FindMatch | Friends | Back | Logs\n", HostRun.LastScreen(none));
    }

    [Fact]
    public void FriendsAreListedAndChallengedOrTheChallengeWithdrawnABusyFriendIsInAGameAndAChallengeToYouIsAccepted()
    {
        // The regex drops every picture line, so the friend list and messages are compared by
        // names and text alone.
        var output = System.Text.RegularExpressions.Regex.Replace(HostRun.Play(Lobby + "tap Friends\ntap Challenge #2\ntap Cancel\ntap Ok\ntap Challenge #4\nwait 3\ntap Ok\ntap Challenge\nwait 3"), "  \\w+Picture: .*\n", "");
        Assert.Contains("FriendName: Karim\n  FriendName: Salma\n  FriendName: Youssef\n  FriendName: Omar\n  FriendName: Nour\n  FriendName: Hassan\n  tap: Euro2016 [x] | Challenge (x5) | Close | Logs", output);
        // Here Challenge #2 is the button that challenges Youssef, and #4 is the one whose friend
        // answers Player in game after three seconds.
        Assert.Contains("> tap Challenge #2\n== MultiplayerLobby ==\n  ChallengeMessage: Waiting for Youssef to respond\n", output);
        Assert.Contains("> tap Cancel\n== MultiplayerLobby ==\n  ChallengeMessage: Request Canceled\n", output);
        Assert.Contains("> tap Ok\n== MultiplayerLobby ==\n  FriendName: Karim\n", output);
        Assert.Contains("> wait 3\n== MultiplayerLobby ==\n  ChallengeMessage: Player in game\n", output);
        Assert.Contains("ChallengeMessage: Waiting for Karim to respond", output);
        Assert.Contains("== MultiplayerGameplay ==\n  PlayerName: Player\n  ChallengerName: Karim\n", HostRun.LastScreen(output));

        var challenger = Path.GetTempFileName();
        File.WriteAllText(challenger, "[{ \"id\": \"layla\", \"name\": \"Layla\", \"facebookId\": \"100007\", \"online\": true, \"challenge\": { \"after\": 5, \"category\": \"UAE\" } }]");
        // The file's challenge entry has Layla challenge this player after 5, which the script
        // waits out before tapping Accept.
        var challenged = HostRun.Play(Lobby + "wait 5\ntap Accept\nwait 2", null, ("GAMESPARKS_PLAYERS", challenger));
        Assert.Contains("ChallengeMessage: Layla challenges you\n  tap: Accept | Decline", challenged);
        Assert.Contains("WaitingForPlayer: Waiting for the other player...\n  tap: Logs", challenged);
        Assert.Contains("ChallengerName: Layla\n", HostRun.LastScreen(challenged));
        Assert.Contains("QuestionNumber: Question 1\n", HostRun.LastScreen(challenged));
        Assert.Contains("tap: Answer1 | Answer2 | Answer3 | Answer4 | Remove2 | Solve | Logs", HostRun.LastScreen(challenged));
    }

    [Fact]
    public void TheMatchIsPlayedToItsEnd()
    {
        var solved = HostRun.Play(Lobby + "tap FindMatch\nwait 7\n" + string.Concat(Enumerable.Repeat("tap Solve\nwait 3\n", 5)) + "tap BackToLobby",
            HostRun.NewPrefs("{\"Language\":1,\"FirstTime\":1,\"Coins\":10000}"));
        Assert.Contains("ResultText: Correct!", solved);
        // From 10000 coins, each Solve costs 1000: 9000 after the first and 5000 after five, so a
        // win's +2000 gives 7000 and a draw's +1000 gives 6000.
        Assert.Contains("Coins: 9000\n", solved);
        var end = solved.Substring(solved.LastIndexOf("> wait 3"));
        // Either a win or a 5-5 draw is accepted, as long as the coin total matches.
        Assert.True(end.Contains("WinLoseTitle: You Won !\n  PlayerScore: 5\n") && end.Contains("WinLoseCoinsText: + 2000\n") && end.Contains("Coins: 7000\n")
            || end.Contains("WinLoseTitle: Draw !\n  PlayerScore: 5\n  ChallengerScore: 5\n  WinLoseCoinsText: + 1000\n") && end.Contains("Coins: 6000\n"), end);
        Assert.StartsWith("== MultiplayerLobby ==", HostRun.LastScreen(solved));

        // From 1500 coins, Remove2 leaves 500 coins and two answers; the Solve tap that follows
        // leaves coins at 500, and the question still ends Incorrect.
        var missed = HostRun.Play(Lobby + "tap FindMatch\nwait 7\ntap Remove2\ntap Solve\nwait 7\nwait 2\n" + string.Concat(Enumerable.Repeat("tap Answer1\nwait 3\n", 4)) + "tap Rematch",
            HostRun.NewPrefs("{\"Language\":1,\"FirstTime\":1,\"Coins\":1500}"));
        Assert.Contains("> tap Remove2\n", missed);
        Assert.Matches("Coins: 500\n  tap: Answer\\d \\| Answer\\d \\| Solve \\|", missed);
        Assert.Contains("Coins: 500\n  WaitingForPlayer: Waiting for the other player...\n  ResultText: Incorrect!\n  tap: Logs", missed);
        Assert.Contains("QuestionNumber: Question 5", missed);
        // The remaining four questions are answered with Answer1, so any of the three result
        // titles is accepted.
        Assert.Matches("WinLoseTitle: (You Lost|You Won|Draw) !", missed);
        Assert.Contains("ChallengeMessage: Waiting for Karim to respond", HostRun.LastScreen(missed));
    }

    [Fact]
    public void GSManagerFollowsEachBackendMessage()
    {
        // This test runs in the test process itself: a prefs file is made only when none is set
        // yet, and Firsto is set to 1 as InProcessScenes does.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", HostRun.NewPrefs());
        PlayerPrefs.SetInt("Firsto", 1);
        var go = new GameObject("Manager");
        go.AddComponent<TxtParser>();
        // GameManager's private _questionCategories is set to an empty list through reflection,
        // before GSManager is added.
        typeof(GameManager).GetField("_questionCategories", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.AddComponent<GameManager>(), new List<CategoryData>());
        var gs = go.AddComponent<GSManager>();
        var log = new List<string>();
        gs.OnGameSparksConnectionStatusChanged += isConnected => log.Add("connected " + isConnected);
        gs.OnMatchFound += () => log.Add("match found");
        gs.OnChallengeRequestStateChanged += (state, message) => log.Add(state + " " + message);
        gs.OnChallengeTurnTaken += isCorrect => log.Add("turn " + isCorrect);
        gs.OnChallengeEnded += (mine, theirs, isDraw, isCorrect) => log.Add($"ended {mine} {theirs} {isDraw} {isCorrect}");
        Action<bool> callback = ok => log.Add("callback " + ok);
        // Runs 30 frames for each second asked for, then returns and clears the events logged
        // meanwhile, so each assertion sees only the events since the previous Run.
        string[] Run(float seconds)
        {
            for (int i = 0; i < seconds * 30; i++) Engine.Frame();
            var said = log.ToArray();
            log.Clear();
            return said;
        }
        int asked = 0;
        // Answers the next question in gs.questions order, sending choice 0 for a wrong answer;
        // asked counts the answers given.
        void Answer(bool isCorrect)
        {
            var question = gs.questions[asked++];
            gs.SubmitAnswer(question.Key, isCorrect ? question.Value.answer : 0, callback);
        }

        var isCreated = typeof(GameManager).GetField("isCreated", BindingFlags.Static | BindingFlags.NonPublic);
        // The flag is saved before the first frames and put back after them, so whatever those
        // frames do to GameManager's static isCreated does not carry on.
        var wasCreated = isCreated.GetValue(null);
        Assert.Equal(new[] { "connected True" }, Run(1));
        isCreated.SetValue(null, wasCreated);
        Assert.Equal("Player", gs.DisplayName);
        Backend.Challenge("karim", "UAE");
        // A challenge from Karim arrives as Requested with his Facebook id, and the Withdraw that
        // follows arrives as Withdrawn.
        Assert.Equal(new[] { "Requested " }, Run(1));
        Assert.Equal(("Karim", "100001", true), (gs.ChallengerName, gs.ChallengerFBId, gs.IsFacebookChallenge));
        Backend.Withdraw();
        Assert.Equal(new[] { "Withdrawn " }, Run(1));
        Backend.Challenge("salma");
        Run(1);
        gs.DeclineChallenge(null, null, callback);
        Assert.Equal(new[] { "callback True" }, Run(1));
        // After the first decline succeeds, a second one gives Failed and a false callback.
        gs.DeclineChallenge(null, null, callback);
        Assert.Equal(new[] { "Failed ", "callback False" }, Run(1));

        gs.ChallengeUser("karim", "Karim", false, null);
        Assert.Equal(new[] { "Sent " }, Run(1));
        Backend.Decline("in a game");
        Assert.Equal(new[] { "Declined in a game" }, Run(1));
        gs.ChallengeUser("youssef", "Youssef", false, null);
        Run(1);
        Backend.Decline();
        Assert.Equal(new[] { "Declined " }, Run(1));
        gs.ChallengeUser("salma", "Salma", true, "100002");
        // Salma never answers, so within 11 seconds (330 frames) the challenge goes from Sent to
        // Expired.
        Assert.Equal(new[] { "Sent ", "Expired " }, Run(11));
        gs.ChallengeUser("karim", "Karim", false, null);
        Run(1);
        gs.WithDrawChallenge();
        Assert.Equal(new[] { "Withdrawn " }, Run(4));

        Backend.Challenge("karim", "UAE");
        Run(1);
        gs.AcceptChallenge(callback);
        Assert.Equal(new[] { "callback True", "Started " }, Run(1));
        // Accepting Karim's challenge starts a UAE game of five distinct questions, with the other
        // side moving first.
        Assert.Equal((QuestionCategory.UAE, false, 5), (gs.selectedCategory, gs.IsMyTurn, gs.questions.Select(q => q.Key).Distinct().Count()));
        Assert.All(gs.questions, q => Assert.Matches("^(UAE Q|الإمارات س)" + q.Key + "[?؟]$", q.Value.question));
        // Pairs are (theirs, mine): mine is right in turns 1, 3, 4 and 5, and theirs in turns 1
        // and 5, so the fifth answer ends the game 4 to 2, not a draw, with the last answer
        // correct.
        var turns = new[] { (true, true), (false, false), (false, true), (false, true), (true, true) };
        foreach (var (theirs, mine) in turns)
        {
            Backend.TakeTurn(theirs);
            Assert.Equal(new[] { "turn " + theirs }, Run(1));
            Assert.True(gs.IsMyTurn);
            Answer(mine);
            Assert.Equal(asked < 5 ? new[] { "callback True" } : new[] { "callback True", "ended 4 2 False True" }, Run(1));
            Assert.False(gs.IsMyTurn);
        }
        gs.Rematch();
        Assert.Equal(new[] { "Sent " }, Run(1));
        Assert.Equal(("Karim", "100001", true), (gs.ChallengerName, gs.ChallengerFBId, gs.IsFacebookChallenge));
        gs.WithDrawChallenge();
        Assert.Equal(new[] { "Withdrawn " }, Run(1));

        asked = 0;
        gs.ChallengeUser("karim", "Karim", false, null);
        // Challenging Karim is now accepted and started within four seconds, and AcceptChallenge
        // afterwards calls back without a frame being run; this time the player moves first.
        Assert.Equal(new[] { "Sent ", "Accepted ", "Started " }, Run(4));
        gs.AcceptChallenge(callback);
        Assert.Equal(new[] { "callback True" }, Run(0));
        Assert.True(gs.IsMyTurn);
        // Pairs are (mine, theirs): both sides are right only in turns 1 and 2, so the game ends 2
        // to 2, a draw, with the last answer wrong.
        foreach (var (mine, theirs) in new[] { (true, true), (true, true), (false, false), (false, false), (false, false) })
        {
            Answer(mine);
            Backend.TakeTurn(theirs);
            Assert.Equal(new[] { "callback True", asked < 5 ? "turn " + theirs : "ended 2 2 True False" }, Run(1));
        }
        gs.Rematch();
        Assert.Equal(new[] { "Sent ", "Accepted ", "Started " }, Run(4));
        // This game began from a plain challenge, so its rematch is not a Facebook one.
        Assert.Equal(("Karim", false), (gs.ChallengerName, gs.IsFacebookChallenge));

        // A search and its cancel each call back true; the next search finds Karim and goes on
        // through Sent, Accepted and Started.
        gs.FindMatch(callback);
        gs.CancelMatchFinding(callback);
        Assert.Equal(new[] { "callback True", "callback True" }, Run(5));
        gs.FindMatch(callback);
        Assert.Equal(new[] { "callback True", "match found", "Sent ", "Accepted ", "Started " }, Run(8));
        Assert.Equal("Karim", gs.ChallengerName);
    }
}

/// <summary>The other player's moves through the backend's test calls, on the lobby and match loaded in this process.</summary>
[Collection("In-process scenes")]
public class ChallengeToYouTests
{
    static string After(float seconds)
    {
        for (int i = 0; i < seconds * 30; i++) Engine.Frame();
        return Engine.Screen();
    }

    [Fact]
    public void AChallengeToYouIsDeclinedOrAcceptedAndOursDeclinedOrExpiredAndADroppedConnectionShows()
    {
        // The Lazy loads the main menu only once, however many tests of this collection ask for
        // it.
        _ = InProcessScenes.MainMenu.Value;
        // The backend comes (back) for this process's scene GSManager: another test's may have had its first coming.
        typeof(Backend).GetMethod("Connect", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { true });
        Engine.LoadScene("MultiplayerLobby");
        Backend.Challenge("karim");
        Assert.Contains("ChallengeMessage: Karim challenges you\n  tap: Accept | Decline", After(1));
        Assert.True(Engine.Tap("Decline"));
        Assert.DoesNotContain("ChallengeMessage", After(1));
        // A decline carrying in a game shows Player in game, and one with no message shows Request
        // declined.
        foreach (var (message, shown) in new[] { ("in a game", "Player in game"), (null, "Request declined") })
        {
            GSManager.Instance.ChallengeUser("youssef", "Youssef", false, null);
            After(1);
            Backend.Decline(message);
            Assert.Contains("ChallengeMessage: " + shown + "\n  tap: Ok", After(1));
            Assert.True(Engine.Tap("Ok"));
        }
        GSManager.Instance.ChallengeUser("salma", "Salma", false, null);
        // Eleven seconds of frames let Salma's unanswered challenge expire, as in the in-process
        // backend test above.
        Assert.Contains("ChallengeMessage: Request expired\n  tap: Ok", After(11));
        Assert.True(Engine.Tap("Ok"));
        Backend.Challenge("youssef", "UAE");
        After(1);
        Assert.True(Engine.Tap("Accept"));
        var match = After(2);
        Assert.StartsWith("== MultiplayerGameplay ==", match);
        Assert.Contains("ChallengerName: Youssef\n", match);
        Assert.Contains("WaitingForPlayer: Waiting for the other player...\n  tap: Logs", match);
        Assert.Contains("QuestionNumber: Question 1\n", After(2));
        // After Backend.Disconnect the match shows Connection lost, and a challenge from the
        // reloaded lobby comes back as Request failed.
        Backend.Disconnect();
        Assert.Contains("DisconnectedText: Connection lost\n", After(1));
        Engine.LoadScene("MultiplayerLobby");
        GSManager.Instance.ChallengeUser("karim", "Karim", false, null);
        Assert.Contains("ChallengeMessage: Request failed\n  tap: Ok", After(1));
    }
}
