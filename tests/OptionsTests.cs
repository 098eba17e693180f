/*
 * Drives the game through HostRun.Play scripts of tap commands, then checks the screens and log
 * lines each step prints and the prefs file left behind. Three Lazy runs are shared by the facts.
 * First starts on an Arabic system locale. Second reuses First's prefs file after seeding progress
 * into it. Online answers the game's connectivity check from a local socket. Each output is split
 * on "\n> ", so chunk 0 is the start-up output and chunk i follows the i-th command;
 * OptionsInProcessTests instead builds components in the engine and steps frames by hand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// One prefs file shared by First and Second, so Second starts with whatever First stored,
    /// including the language chosen last.
    /// </summary>
    static readonly string Prefs = HostRun.NewPrefs();
    // First start on an Arabic system, then a second start with some progress to reset.
    static readonly Lazy<string[]> First = new Lazy<string[]>(() => HostRun.Play(
        "tap Options\ntap Leaderboard\ntap FreeCoins\ntap Leaderboard\ntap Help\ntap CloseHelp\ntap English\ntap Help\ntap CloseHelp\n" +
        "tap Rate\ntap CloseRate\ntap Back\ntap Play\ntap Euro2016\ntap QuestionCard", Prefs, ("LANG", "ar_SA.UTF-8")).Split("\n> "));
    /// <summary>
    /// Lazy makes the run happen once however many facts read it; next[11], for example, is the
    /// screen after the eleventh tap, QuestionCard.
    /// </summary>
    static readonly Lazy<string[]> Second = new Lazy<string[]>(() =>
    {
        // Running First first makes the edits below land on the file First's run wrote, instead of
        // being overwritten by that run later.
        _ = First.Value;
        var prefs = JsonNode.Parse(File.ReadAllText(Prefs)).AsObject();
        // The seeded values give Reset something to clear: progress past question 1, a bought
        // Legends flag and an offset below the 5 or more checked after the reset.
        prefs["Euro2016.None.LastUnlocked"] = 7;
        prefs["isLegendsBought"] = 1;
        prefs["offseteuro"] = 1;
        File.WriteAllText(Prefs, prefs.ToJsonString());
        // No LANG is passed, so the language comes from the prefs, where First's last choice was
        // English; next[0] therefore shows Western digits.
        return HostRun.Play("tap Options\ntap Arabic\ntap Reset\ntap Cancel\ntap Reset\ntap Ok\ntap Leaderboard\n" +
            "tap Back\ntap Play\ntap Euro2016\ntap QuestionCard", Prefs).Split("\n> ");
    });
    // Two starts with the connectivity check answered from here.
    static readonly Lazy<string[]> Online = new Lazy<string[]>(() =>
    {
        // Port 0 lets the system pick a free port, which is read back below for the proxy setting.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The accept loop answers every connection with the same page and ends only when Stop
        // makes the pending accept fail.
        Task.Run(async () =>
        {
            while (true)
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var stream = client.GetStream();
                    // Waiting for at least one byte holds the answer until the request arrives;
                    // its content is not checked.
                    await stream.ReadAtLeastAsync(new byte[4096], 1, false);
                    var body = "<!doctype html><html itemscope itemtype=\"http://schema.org/WebPage\"><body></body></html>";
                    // Content-Length uses body.Length, which equals the byte count because the
                    // body is ASCII only.
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n" + body));
                }
        });
        // http_proxy routes the game's HTTP requests to the listener, so the connectivity check
        // receives the page above.
        var proxy = ("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        var prefs = HostRun.NewPrefs();
        // Both runs share one prefs file; the second has no commands and only starts, so a second
        // launch with existing prefs is covered.
        var runs = new[] { HostRun.Play("tap Options\ntap FreeCoins\ntap Leaderboard\ntap Back", prefs, proxy), HostRun.Play("", prefs, proxy) };
        listener.Stop();
        return runs;
    });
    static readonly string ArabicTitle = "Title: " + ArabicFixer.Fix("الإعدادات");

    [Fact]
    public void GameStartsInTheSystemsLanguageAndTheLanguageButtonsSwitchEveryLabelAndAreKept()
    {
        var s = First.Value;
        // The ar_SA locale gives Arabic-Indic digits on the menu, while a fresh start with en_US
        // gives Western digits.
        Assert.Contains("== MainMenu ==\n  Coins: ٥٠٠\n", s[0]);
        Assert.Contains("== MainMenu ==\n  Coins: 500\n", HostRun.Play("", HostRun.NewPrefs(), ("LANG", "en_US.UTF-8")));
        Assert.Contains(ArabicTitle + "\n  Coins: ٥٠٠\n  tap: English | Reset", s[1]);
        Assert.Contains("tap: Arabic | Reset", s[7]);
        // Coins read 1000 here because FreeCoins at step 3 added 500 to the starting 500.
        Assert.Contains("Title: Options\n  Coins: 1000\n  HelpText: Answer the questions", s[8]);
        Assert.Contains("Question: Euro 2016 Q", s[15]);
        var next = Second.Value;
        Assert.Contains("== MainMenu ==\n  Coins: 1000\n", next[0]);
        Assert.Contains(ArabicTitle + "\n  Coins: ١٠٠٠\n  tap: English | Reset", next[2]);
        Assert.Matches("Question: .* " + ArabicFixer.Fix("يورو 2016") + "\n", next[11]);
    }

    [Fact]
    public void ArabicLabelsWrapToTheirWidth()
    {
        var help = ArabicFixer.Fix("أجب عن الأسئلة لتربح العملات \nواستخدم المساعدات عندما تحتار \nفي الإجابة.");
        // Screens indent each continuation line by four spaces, so the expected text has its line
        // breaks widened the same way; chunk 5 follows Help while still in Arabic.
        Assert.Contains("HelpText: " + help.Replace("\n", "\n    ") + "\n", First.Value[5]);
    }

    [Fact]
    public void ResetAsksFirstThenClearsCoinsProgressLegendsAndOffsets()
    {
        var s = Second.Value;
        // The first Reset only asks; Cancel keeps the 1000 coins, and only Ok at step 6 zeroes
        // them.
        Assert.Contains("ResetText: ", s[3]);
        Assert.Contains(ArabicTitle + "\n  Coins: ١٠٠٠\n  tap:", s[4]);
        Assert.Contains(ArabicTitle + "\n  Coins: ۰\n  tap:", s[6]);
        var prefs = JsonNode.Parse(File.ReadAllText(Prefs)).AsObject();
        Assert.Equal(0, (int)prefs["Coins"]);
        Assert.Equal(0, (int)prefs["isLegendsBought"]);
        Assert.All(prefs.Where(p => p.Key.EndsWith(".LastUnlocked")), p => Assert.Equal(1, (int)p.Value));
        Assert.Equal(5, prefs.Count(p => p.Key.StartsWith("offset") && (int)p.Value >= 5));
    }

    [Fact]
    public void LeaderboardShowsTheCoinsLastReportedOnlyWhenSignedIn()
    {
        // Online chunk 3 follows the Leaderboard tap after FreeCoins raised the coins to 1000;
        // runs without the proxy page log that no one is signed in.
        Assert.Contains("log: Leaderboard YOUR_LEADERBOARD_ID: 1000\n", Online.Value[0].Split("\n> ")[3]);
        foreach (var screen in new[] { First.Value[2], First.Value[4], Second.Value[7] })
            Assert.Contains("log: Leaderboard YOUR_LEADERBOARD_ID: no player signed in\n", screen);
    }

    [Fact]
    public void RateAndHelpOpenAndCloseFreeCoinsAdds500AndBackReturns()
    {
        var s = First.Value;
        Assert.Contains("Coins: ١٠٠٠\n", s[3]);
        Assert.Contains("tap: CloseHelp | Logs", s[5]);
        Assert.DoesNotContain("CloseHelp", HostRun.LastScreen(s[6]));
        Assert.Contains("RateText: ", s[10]);
        Assert.Contains("tap: CloseRate | Logs", s[10]);
        Assert.DoesNotContain("CloseRate", HostRun.LastScreen(s[11]));
        Assert.Contains("== MainMenu ==\n  Coins: 1000\n", s[12]);
    }

    [Fact]
    public void SignsInToPlayGamesOncePerRunOnlyWhenThePageAnswers()
    {
        // Assert.Single with a predicate needs exactly one matching line per run, so the second
        // launch signs in once again, not zero or two times.
        Assert.All(Online.Value, run => Assert.Single(run.Split('\n'), l => l == "log: Play Games signed in"));
        Assert.DoesNotContain("Play Games", string.Join("", First.Value));
    }

    [Fact]
    public void StartGivesUpTheConnectivityCheckWhenThePageNeverAnswers()
    {
        // The listener takes the connection but nothing reads or answers, so the game has to
        // abandon the check by itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var watch = Stopwatch.StartNew();
        var run = HostRun.Play("", null, ("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port));
        listener.Stop();
        Assert.InRange(watch.Elapsed.TotalSeconds, 0, 30);
        Assert.Contains("== MainMenu ==", run);
        Assert.DoesNotContain("Play Games", run);
    }
}

/// <summary>
/// Classes in one xUnit collection run one after another, so facts sharing the in-process engine
/// and its static state never run in parallel.
/// </summary>
[Collection("Engine")]
public class OptionsInProcessTests
{
    [Fact]
    public void HelperComponentsShowTheirTextShapedAtStartAndArabicFixShitSetsWrapping()
    {
        // A prefs path is set only when none exists, so one already set by another in-process
        // class is kept.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", HostRun.NewPrefs());
        var mesh = new GameObject("Mesh").AddComponent<TextMesh>();
        mesh.gameObject.AddComponent<Fix3dTextCS>().text = "بَب 12";
        var gui = new GameObject("Gui").AddComponent<GUIText>();
        var fixGui = gui.gameObject.AddComponent<FixGUITextCS>();
        fixGui.text = "بَب 12";
        // With tashkeel off, the GUIText result lacks the last character that the TextMesh result
        // keeps; SetArabicTextExample leaves the digits Western while the other two convert them.
        fixGui.tashkeel = false;
        var example = new GameObject("Example").AddComponent<GUIText>();
        example.gameObject.AddComponent<SetArabicTextExample>().text = "بَب 12";
        // ArabicFixShit reads the Language pref when it starts on the next frame, so the pref is
        // set before each Engine.Frame: Arabic gives Overflow, and English gives Wrap even over an
        // Overflow set beforehand.
        PlayerPrefs.SetInt("Language", (int)Langauge.Arabic);
        var arabic = new GameObject("Arabic").AddComponent<Text>();
        arabic.gameObject.AddComponent<ArabicFixShit>();
        Engine.Frame();
        PlayerPrefs.SetInt("Language", (int)Langauge.English);
        var english = new GameObject("English").AddComponent<Text>();
        english.horizontalOverflow = HorizontalWrapMode.Overflow;
        english.gameObject.AddComponent<ArabicFixShit>();
        Engine.Frame();
        Assert.Equal("١٢ \uFE90\uFE91\u064E", mesh.text);
        Assert.Equal("١٢ \uFE90\uFE91", gui.text);
        Assert.Equal("12 \uFE90\uFE91", example.text);
        Assert.Equal(HorizontalWrapMode.Overflow, arabic.horizontalOverflow);
        Assert.Equal(HorizontalWrapMode.Wrap, english.horizontalOverflow);
        // Destroy takes effect at the end of a frame, so one more frame clears the objects before
        // other tests in the collection use the engine.
        foreach (var c in new Component[] { mesh, gui, example, arabic, english })
            UnityEngine.Object.Destroy(c.gameObject);
        Engine.Frame();
    }

    [Fact]
    public void ArabicLabelsWrapTheQuestionAtHalfWidthAt110WhenTheWidthIsUnknownAndShowTheTextSetLast()
    {
        var text = "أجب عن الأسئلة لتربح العملات";
        // currentLangauge is static, so it is set directly here and applies to every UIArabic.
        UIArabic.currentLangauge = Langauge.Arabic;
        // Worked cases: Question at 300 wide wraps at 150, half its width, and Label with width 0
        // falls back to 110.
        foreach (var (name, width, wrapAt) in new[] { ("Question", 300f, 150f), ("Label", 0f, 110f) })
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, 100);
            var label = go.AddComponent<Text>();
            go.AddComponent<UIArabic>().SetText("", text);
            Assert.Equal(ArabicFix.Fix(text, wrapAt), label.text);
            UnityEngine.Object.Destroy(go);
        }
        // "free" wraps the text passed; an English label shows its Arabic text when the language changes.
        var free = new GameObject("free", typeof(RectTransform));
        free.SetActive(false);
        ((RectTransform)free.transform).sizeDelta = new Vector2(300, 100);
        var freeLabel = free.AddComponent<Text>();
        var uiArabic = free.AddComponent<UIArabic>();
        uiArabic.SetText("", text);
        Assert.Equal(ArabicFix.Fix(text, 300), freeLabel.text);
        UIArabic.currentLangauge = Langauge.English;
        uiArabic.SetText("Answer the questions", "أجب عن الأسئلة");
        UIArabic.currentLangauge = Langauge.Arabic;
        // UpdateText is private, so reflection calls it after the language switch; the label shows
        // the Arabic text from the last SetText, not from the first.
        typeof(UIArabic).GetMethod("UpdateText", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(uiArabic, null);
        Assert.Equal(ArabicFix.Fix("أجب عن الأسئلة", 300), freeLabel.text);
        UnityEngine.Object.Destroy(free);
    }
}
