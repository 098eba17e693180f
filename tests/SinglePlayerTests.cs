/*
 * Plays the single-player game through a text host and checks its screens, covering coins, hints,
 * ads, unlocking and category completion. Each test builds preferences as JSON, sends taps as one
 * comma-separated string, and then inspects each command's printed screen by index. Reusing one
 * preferences object across two Play calls lets a test restart the game and check what was kept.
 * RewardedAdTests instead drives scenes in-process and changes static Advertisement test settings,
 * which it resets afterwards.
 */
using UnityEngine.Advertisements;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The single-player game, typed into the host as a player would.</summary>
public class SinglePlayerTests
{
    /// <summary>
    /// JSON members spliced inside braces by each test, sometimes followed by extra keys such as
    /// Coins or noads.
    /// </summary>
    const string English = "\"Language\":1,\"FirstTime\":1,\"offseteuro\":0";

    /// <summary>What each command printed: [1] is the first command's.</summary>
    static string[] Play(string commands, string prefs)
    {
        // The commands become one per line, and the output is split on the "> " echo that precedes
        // each command, so index 0 holds what was printed before the first tap.
        return HostRun.Play(commands.Replace(", ", "\n"), prefs).Split("\n> ");
    }

    static void Has(string step, params string[] parts)
    {
        Assert.All(parts, part => Assert.Contains(part, step));
    }

    /// <summary>open, locked or solved: how question cards show in the list.</summary>
    static string[] Cards(string screen, params int[] numbers)
    {
        var lines = screen.Split('\n');
        // For each number, the line after "  Number: n" gives the card's state by its prefix. If
        // the number is absent, IndexOf returns -1 and the first line is read instead.
        return numbers.Select(n => lines[Array.IndexOf(lines, "  Number: " + n) + 1]).Select(l => l.StartsWith("  Locked") ? "locked" : l.StartsWith("  Solved") ? "solved" : "open").ToArray();
    }

    static int Answers(string screen)
    {
        // Counts only the AnswerN names in the tappable list, so after a 50/50 hint the expected
        // count is 2.
        return Regex.Matches(screen.Substring(screen.IndexOf("  tap: ")), @"Answer\d").Count;
    }

    [Fact]
    public void CategoriesQuestionsAnswersAndBack()
    {
        var s = Play("tap Play, tap Euro2016, tap QuestionCard #1, tap Answer3, tap Next, tap Answer1, tap Retry, tap Answer1, tap Retry, tap Close, tap Answer1, tap Retry, tap Back, tap Back, tap Back",
            HostRun.NewPrefs("{" + English + "}"));
        // A fresh player starts with 500 coins. Legends and Copa show as locked instead of showing
        // progress.
        Has(s[1], "Coins: 500\n  Title: Select A Category\n  Euro2016Name: Euro 2016\n  Euro2016Progress: 0%\n  UAEName: UAE League\n  UAEProgress: 0%\n  SaudiName: Saudi League\n"
            + "  SaudiProgress: 0%\n  LegendsName: Legends\n  LegendsLocked: Locked\n  CopaName: Coppa America\n  CopaLocked: Locked\n");
        Assert.Equal(new[] { "open", "locked", "locked" }, Cards(s[2], 1, 2, 100));
        Has(s[3], "== Gameplay ==\n  Coins: 500\n  Number: Question 1\n  Picture: [picture e1_3]\n  Question: Euro 2016 Q1?\n  Answer1: A1\n  Answer2: A2\n  Answer3: A3\n  Answer4: A4\n");
        Has(s[4], "Coins: 1000\n", "WinTitle: Correct!\n  WinCoins: 500\n");
        Has(s[5], "Question: Euro 2016 Q2?");
        // Starting from 1000, each wrong answer costs 500 until 0 is reached, and then it stays at
        // 0.
        Assert.Equal(new[] { "500", "0", "0" }, new[] { 6, 8, 11 }.Select(i => Regex.Match(s[i], @"Coins: (\d+)").Groups[1].Value));
        Assert.All(new[] { 6, 8, 11 }, i => Has(s[i], "LoseTitle: Wrong!"));
        // The interstitial appears only on the third wrong answer.
        Assert.Equal(new[] { false, false, true }, new[] { 6, 8, 11 }.Select(i => s[i].Contains("log: Interstitial shown")));
        Has(s[13], "Title: Select A Question");
        Assert.Equal(new[] { "solved", "open", "locked" }, Cards(s[13], 1, 2, 3));
        Has(s[14], "Title: Select A Category");
        Has(s[15], "== MainMenu ==");
    }

    [Fact]
    public void HintsForCoinsOrAdsAndNoInterstitialAfterNoAds()
    {
        // With 2000 coins, Remove2 and Solve cost 1000 each, which leaves 0. Their ad versions
        // cost nothing, and noads suppresses every interstitial.
        var s = Play("tap Play, tap Euro2016, tap QuestionCard #1, tap Show5050, tap Remove2, tap ShowSolve, tap Solve, tap Next, tap FreeCoinsAd, tap ShowSolve, tap Solve, tap Close, "
            + "tap Show5050, tap Remove2Ad, tap ShowSolve, tap SolveAd, tap Next, tap Answer1, tap Retry, tap Close, tap Answer1, tap Retry, tap Close, tap Answer1", HostRun.NewPrefs("{" + English + ",\"Coins\":2000,\"noads\":1}"));
        Has(s[5], "Coins: 1000\n", "Answer3 |");
        Has(s[7], "Coins: 0\n", "WinTitle: Solved!\n  WinCoins: + 0\n");
        // At 0 coins, pressing Next offers an ad or the shop instead of showing the next question.
        Has(s[8], "OutOfCoinsMessage: Not enough coins\n  tap: FreeCoinsAd | ToShop | Close | Logs");
        Has(s[9], "Coins: 500\n  Number: Question 2\n");
        // With 500 coins, Solve is refused because it costs 1000.
        Has(s[11], "Coins: 500\n", "BuyCoinsMessage: Not enough coins");
        Has(s[14], "Coins: 500\n");
        Has(s[16], "Coins: 500\n", "WinTitle: Solved!\n  WinCoins: + 0\n");
        Has(s[24], "LoseTitle: Wrong!");
        Assert.Equal((2, 2), (Answers(s[5]), Answers(s[14])));
        Assert.DoesNotContain("OutOfCoins", s[9]);
        Assert.DoesNotContain("Interstitial shown", string.Join("", s));
    }

    [Fact]
    public void LockedQuestionsAndCategoriesAreBoughtAndProgressSurvivesARestart()
    {
        var prefs = HostRun.NewPrefs("{" + English + ",\"Coins\":5500}");
        // Of the 5500 coins, Copa takes 5000. The remaining 500 cannot pay for Legends or for
        // question 5 at 1000, until the free-coins ad adds 500 and question 5 can be bought,
        // bringing the coins to 0.
        var s = Play("tap Play, tap Copa, tap Yes, tap Legends, tap Yes, tap Close, tap Euro2016, tap QuestionCard #5, tap Yes, tap FreeCoinsAd, tap QuestionCard #5, tap Yes", prefs);
        Has(s[2], "PurchaseMessage: Would you like to unlock Copa category for 5000 coins ? Or finish other categories");
        Has(s[3], "Coins: 500\n", "CopaProgress: 0%");
        Has(s[5], "BuyCoinsNoAdsMessage", "LegendsLocked");
        Has(s[8], "PurchaseMessage: Would you like to unlock question 5 for 1000 coins ?");
        Has(s[9], "BuyCoinsMessage");
        Has(s[10], "Coins: 1000\n");
        Has(s[12], "== Gameplay ==\n  Coins: 0\n  Number: Question 5\n  Picture: [picture e5_4]\n  Question: Euro 2016 Q5?");
        Assert.DoesNotContain("CopaLocked", s[3]);
        // When Legends is refused, the dialog offers no free-coins ad.
        Assert.DoesNotContain("FreeCoinsAd", s[5]);

        // The same prefs stand in for a restart, so coins, the Copa unlock and question 5 must all
        // persist.
        s = Play("tap Play, tap Euro2016", prefs);
        Has(s[1], "Coins: 0\n", "CopaProgress: 0%", "LegendsLocked");
        Assert.Equal(new[] { "open", "locked", "locked", "locked", "open", "locked" }, Cards(s[2], 1, 2, 3, 4, 5, 6));
    }

    [Fact]
    public void LastQuestionCompletesTheCategoryWhichStaysCompletedUntilReset()
    {
        // Euro2016 is unlocked up to question 100, and the other two starting categories are
        // already completed.
        var prefs = HostRun.NewPrefs("{" + English + ",\"Euro2016.None.LastUnlocked\":100,\"UAE.None.LastUnlocked\":101,\"UAE.None.IsCompleted\":1,\"Saudi.None.LastUnlocked\":101,\"Saudi.None.IsCompleted\":1}");
        var s = Play("tap Play, tap Euro2016, tap QuestionCard #100, tap Answer2", prefs);
        Has(s[1], "LegendsLocked");
        Assert.Equal(new[] { "solved", "open" }, Cards(s[2], 99, 100));
        // 500 starting coins, plus 500 for the answer, plus the 5000 completion bonus, makes 6000.
        Has(s[4], "Coins: 6000\n", "CompletedTitle: Category completed! + 5000\n  CategoryName: Euro 2016\n");

        s = Play("tap Play, tap Euro2016, tap Ok, tap Euro2016", prefs);
        // Once Euro2016 is completed, Legends and Copa show progress instead of a lock.
        Has(s[1], "Euro2016Progress: 100%\n  Euro2016Solved: Solved\n", "LegendsProgress: 0%", "CopaProgress: 0%");
        // Tapping a completed category asks for a reset, and Ok returns it to 0%, with only
        // question 1 open.
        Has(s[2], "ResetMessage");
        Has(s[3], "Euro2016Progress: 0%\n  UAEName");
        Assert.Equal(new[] { "open", "locked" }, Cards(s[4], 1, 2));
    }
}

[Collection("In-process scenes")]
public class RewardedAdTests
{
    /// <summary>
    /// Fails with the tap name as the message if nothing matched. The 30 frames give the scene time
    /// to settle before the screen is captured.
    /// </summary>
    static string After(string tap)
    {
        Assert.True(UnityEngine.Engine.Tap(tap), tap);
        for (int i = 0; i < 30; i++) UnityEngine.Engine.Frame();
        return UnityEngine.Engine.Screen();
    }

    [Fact]
    public void ARewardedAdSkippedFailedOrNotReadyGivesNoHint()
    {
        _ = InProcessScenes.MainMenu.Value;
        UnityEngine.Engine.LoadScene("MainMenu");
        After("Play");
        After("Euro2016");
        After("QuestionCard");
        var question = After("Close");
        // The finally block restores finished, ready ads, because these settings are static and
        // shared with later tests.
        try
        {
            // A skipped ad, a failed ad, and a finished ad that was not ready must all leave the
            // question screen unchanged, meaning no hint is granted.
            foreach (var (result, notReady) in new[] { (ShowResult.Skipped, false), (ShowResult.Failed, false), (ShowResult.Finished, true) })
            {
                (Advertisement.TestResult, Advertisement.TestNotReady) = (result, notReady);
                After("Show5050");
                Assert.Equal(question, After("Remove2Ad"));
                After("ShowSolve");
                Assert.Equal(question, After("SolveAd"));
            }
        }
        finally
        {
            (Advertisement.TestResult, Advertisement.TestNotReady) = (ShowResult.Finished, false);
        }
    }
}
