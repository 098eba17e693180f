/*
 * Runs the game's rule classes in the engine without scenes: category progress, question lookup
 * and coin changes. The static constructor builds one GameManager with three injected categories
 * and a TxtParser on a shared object, then runs a frame so they start; every fact then works on
 * those two instances. Private members are reached through reflection. PlayerPrefs carries state
 * between facts, so noads and the language are put back by the facts that change them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>In-process rules: CategoryData's lists and completion, TxtParser, GameManager's coins.</summary>
[Collection("Engine")]
public class RulesTests
{
    /// <summary>
    /// Static is included so the same flags also find the static isCreated field.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
    const QuestionCategory Euro = QuestionCategory.Euro2016;
    static readonly GameManager gm;
    static readonly TxtParser parser;

    static RulesTests()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", HostRun.NewPrefs());
        PlayerPrefs.SetInt("Firsto", 1);
        var music = new GameObject("Music");
        music.tag = "Music";
        music.AddComponent<GoogleMobileAdsDemoScript>();
        var go = new GameObject("Manager");
        parser = go.AddComponent<TxtParser>();
        gm = go.AddComponent<GameManager>();
        // The list is injected before the first frame, so GameManager starts with Euro2016,
        // Legends and Copa loaded from Resources.
        typeof(GameManager).GetField("_questionCategories", Private).SetValue(gm, new List<CategoryData> { Load("Euro2016"), Load("Legends"), Load("Copa") });
        // GameManager is a singleton: its static flag is left as found, so other in-process tests still get theirs.
        var isCreated = typeof(GameManager).GetField("isCreated", Private);
        var wasCreated = isCreated.GetValue(null);
        Engine.Frame();
        isCreated.SetValue(null, wasCreated);
        // Parser lookups default to English; the parser fact switches to Arabic only around one
        // call.
        UIArabic.currentLangauge = Langauge.English;
    }

    static CategoryData Load(string name)
    {
        return (CategoryData)Resources.Load("Categories/" + name, typeof(CategoryData));
    }

    static void Answer(bool isCorrect, bool isViaHelp = false)
    {
        // OnQuestionAnswered is private; the arguments are whether the answer was right and
        // whether help was used.
        typeof(GameManager).GetMethod("OnQuestionAnswered", Private).Invoke(gm, new object[] { isCorrect, isViaHelp });
    }

    [Fact]
    public void SkippingAheadLeavesQuestionsUnansweredAndLockedUntilReached()
    {
        var data = Load("UAE");
        data.ResetData();
        int question = 4;
        // Buying question 4 from a fresh state unlocks up to 4 and leaves 1 unanswered and 2 and 3
        // locked; the ref argument comes back as 1.
        data.UpdateLastUnlockedQuestion(ref question, true);
        Assert.Equal((4, 1, "1", "2,3"), (data.LastUnlockedQuestion, question, string.Join(",", data.QuestionsLeftUnanswered), string.Join(",", data.QuestionsLeftLocked)));
        question = 2;
        // Unlocking 2 without buying counts 1 as answered; the reloaded asset shows 2 unanswered,
        // 3 still locked and LastUnlocked still 4.
        data.UpdateLastUnlockedQuestion(ref question);
        data = Load("UAE");
        Assert.Equal((4, 2, "2", "3", 1), (data.LastUnlockedQuestion, question, string.Join(",", data.QuestionsLeftUnanswered), string.Join(",", data.QuestionsLeftLocked), data.NumberOfAnsweredQuestions));
        // Buying a question below the last unlocked one leaves that one as it is.
        data.ResetData();
        // Buying 3 leaves 1 unanswered and 2 locked; buying 2 then moves 2 to unanswered and
        // empties the locked list.
        question = 3;
        data.UpdateLastUnlockedQuestion(ref question, true);
        question = 2;
        data.UpdateLastUnlockedQuestion(ref question, true);
        Assert.Equal(("1,2", "", 0), (string.Join(",", data.QuestionsLeftUnanswered), string.Join(",", data.QuestionsLeftLocked), data.NumberOfAnsweredQuestions));
    }

    [Fact]
    public void CategoryCompletesOnceWhenTheLastQuestionIsAnsweredWithNothingLeftAndResets()
    {
        var data = Load("Saudi");
        int completed = 0;
        data.OnCompleted += (category, subCategory) => completed++;
        data.ResetData();
        int question = 100;
        data.UpdateLastUnlockedQuestion(ref question, true);
        // Unlocking 101 after buying 100 marks the last question answered, but 1 to 99 are still
        // open, so the category is not completed and the ref comes back as 1.
        question = 101;
        data.UpdateLastUnlockedQuestion(ref question);
        Assert.Equal((true, false, 1), (data.IsLastQuestionAnswered, data.IsCompleted, question));
        data.ResetData();
        Assert.Equal((1, 0, 0, false), (data.LastUnlockedQuestion, data.QuestionsLeftUnanswered.Count, data.QuestionsLeftLocked.Count, data.IsLastQuestionAnswered));
        // Unlocking 2 through 101 in order answers all 100 questions; OnCompleted fires once, and
        // a fresh Load also reports completion.
        for (int i = 2; i <= 101; i++)
        {
            question = i;
            data.UpdateLastUnlockedQuestion(ref question);
        }
        Assert.Equal((1, true, 100, true), (completed, data.IsCompleted, data.NumberOfAnsweredQuestions, Load("Saudi").IsCompleted));
    }

    [Fact]
    public void ParserReadsQuestionAnswersAndPictureInTheCurrentLanguage()
    {
        // The false third argument leaves out the offset, so index 0 is Q1 and index 99 is Q100.
        var q = parser.GetQuestionNum(0, Euro, false);
        Assert.Equal(("Euro 2016 Q1?", "A1", "A2", "A3", "A4", 3, "e1_3"), (q.question, q.answer1, q.answer2, q.answer3, q.answer4, q.answer, q.imageName.name));
        q = parser.GetQuestionNum(99, QuestionCategory.Copa, false);
        Assert.Equal(("Copa Q100?", "A4", 1), (q.question, q.answer4, q.answer));
        UIArabic.currentLangauge = Langauge.Arabic;
        q = parser.GetQuestionNum(0, Euro, false);
        UIArabic.currentLangauge = Langauge.English;
        // The language is switched back before asserting, so a failure cannot leave later facts in
        // Arabic.
        Assert.Equal(("يورو 2016 س1؟", "ج1", "ج4", 3), (q.question, q.answer1, q.answer4, q.answer));
    }

    [Fact]
    public void ParserOffsetsShiftAndWrapQuestionsAndAreKept()
    {
        int offset = PlayerPrefs.GetInt("offseteuro");
        Assert.InRange(offset, 5, 79);
        // With an offset the index wraps over 100 questions: with offset 18, index 0 gives Q19 and
        // index 99 gives Q18.
        Assert.Equal("Euro 2016 Q" + (offset + 1) + "?", parser.GetQuestionNum(0, Euro).question);
        Assert.Equal("Euro 2016 Q" + offset + "?", parser.GetQuestionNum(99, Euro).question);
        var restarted = new GameObject("Parser").AddComponent<TxtParser>();
        Engine.Frame();
        // A new parser gives the same mapping, so the offset comes back from the prefs and is not
        // drawn again.
        Assert.Equal("Euro 2016 Q" + (offset + 1) + "?", restarted.GetQuestionNum(0, Euro).question);
        parser.ResetOffsetCatagory(QuestionCategory.UAE);
        int uae = PlayerPrefs.GetInt("offsetUAE");
        // Resetting the UAE offset draws a new value from 0 to 79 and stores it under offsetUAE.
        Assert.InRange(uae, 0, 79);
        Assert.Equal("UAE Q" + (uae + 1) + "?", parser.GetQuestionNum(0, QuestionCategory.UAE).question);
    }

    [Fact]
    public void RightAnswersPayOnceWrongOnesCostDownToZeroAndEveryThirdShowsAnAd()
    {
        gm.Coins = 300;
        var seen = new List<(int, int)>();
        int shown = InterstitialAd.ShownCount;
        // From 300 coins: Q1 ×1 right pays 500 (800); Q1 ×3 pays nothing because it is already
        // answered; Q2 via help pays nothing; Q3 ×3 pays 1500 (2300); after ResetData, Q1 pays 500
        // again (2800).
        foreach (var (question, multiplier, viaHelp) in new[] { (1, 1, false), (1, 3, false), (2, 3, true), (3, 3, false) })
        {
            gm.SetCurrentQuestion(Euro, QuestionSubCategory.None, question, multiplier);
            Answer(true, viaHelp);
            seen.Add((gm.Coins, 0));
        }
        gm.GetCategoryData(Euro).ResetData();
        gm.SetCurrentQuestion(Euro, QuestionSubCategory.None, 1, 1);
        Answer(true);
        seen.Add((gm.Coins, 0));
        gm.Coins = 800;
        // From 800, each wrong answer takes 500, down to 0; with noads at 0 the third wrong answer
        // shows one interstitial, and with noads at 1 the count stays there.
        for (int i = 0; i < 6; i++)
        {
            PlayerPrefs.SetInt("noads", i < 3 ? 0 : 1);
            Answer(false);
            seen.Add((gm.Coins, InterstitialAd.ShownCount - shown));
        }
        PlayerPrefs.SetInt("noads", 0);
        Assert.Equal(new[] { (800, 0), (800, 0), (800, 0), (2300, 0), (2800, 0), (300, 0), (0, 0), (0, 1), (0, 1), (0, 1), (0, 1) }, seen);
    }

    [Fact]
    public void PurchasesNeedEnoughCoinsUnlessAnAdWasWatched()
    {
        const QuestionSubCategory none = QuestionSubCategory.None;
        gm.Coins = 999;
        // 999 coins cannot buy Legends question 5; passing true for a watched ad unlocks it
        // without spending any.
        Assert.Equal((false, 999), (gm.PurchaseQuestion(QuestionCategory.Legends, none, 5), gm.Coins));
        Assert.Equal((true, 999, 5), (gm.PurchaseQuestion(QuestionCategory.Legends, none, 5, true), gm.Coins, gm.GetCategoryData(QuestionCategory.Legends).LastUnlockedQuestion));
        gm.Coins = 4999;
        // Copa costs the 5000 passed in: 4999 fails without a charge, and 5000 succeeds, leaves 0
        // and stores the bought flag as 1.
        Assert.Equal((false, 4999, 0), (gm.PurchaseCategory(QuestionCategory.Copa, none, 5000), gm.Coins, PlayerPrefs.GetInt(GameManager.PlayerPrefsKey_IsCopaBought)));
        gm.Coins = 5000;
        Assert.Equal((true, 0, 1), (gm.PurchaseCategory(QuestionCategory.Copa, none, 5000), gm.Coins, PlayerPrefs.GetInt(GameManager.PlayerPrefsKey_IsCopaBought)));
    }
}
