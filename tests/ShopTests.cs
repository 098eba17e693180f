/*
 * Checks the shop, store, ads, help and music through two scripted runs whose outputs are split
 * into per-command chunks, with chunk 0 as the launch output. Next seeds zero coins into the prefs
 * file First leaves, so it depends on First having run. PaidStoreTests works in process on the
 * loaded MainMenu scene. It calls Purchaser.ProcessPurchase directly and taps the single music
 * button.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The fixed offseteuro keeps the Euro2016 question the same on each run, so Answer1 and
    /// Answer2 give known results.
    /// </summary>
    static readonly string Prefs = HostRun.NewPrefs("{\"Language\":1,\"FirstTime\":1,\"offseteuro\":18}");
    const string Buys = "tap Buy No_ads\ntap Buy coins_1000\ntap Buy coins_2000\ntap Buy coins_4000\ntap Buy coins_10000\ntap Buy coins_500\n";
    // Steps: 1 Shop, 2-7 Buy, 8 Restore, 9 WatchAD, 10 Close, 11-12 Help, 13-17 shop from LevelSelection's buy-coins panel,
    // 18-21 a wrong answer with music off and Retry, 22-24 back to the menu, 25-30 the music buttons.
    static readonly Lazy<string[]> First = new Lazy<string[]>(() => HostRun.Play("tap Shop\n" + Buys +
        "tap Restore\ntap WatchAD\ntap Close\ntap Help\ntap CloseHelp\ntap Play\ntap Legends\ntap Yes\ntap ToShop\ntap Close\n" +
        "tap Euro2016\ntap QuestionCard\ntap Answer1\ntap Retry\ntap Back\ntap Back\ntap Back\n" +
        "tap MusicOn\ntap MusicOff\nwait 60\ntap Music\ntap Music\ntap Music", Prefs).Split("\n> "));
    // The next start with no coins: 1 MusicOn while playing, 5 Gameplay, 6-7 shop from the out-of-coins panel and closed, 8 the out-of-coins panel closed, 9 the right answer, 12 Back.
    static readonly Lazy<string[]> Next = new Lazy<string[]>(() =>
    {
        // Forcing First first makes the coin edit land on the file that First's run wrote.
        _ = First.Value;
        var prefs = JsonNode.Parse(File.ReadAllText(Prefs)).AsObject();
        prefs["Coins"] = 0;
        File.WriteAllText(Prefs, prefs.ToJsonString());
        return HostRun.Play("tap MusicOn\nwait 60\ntap Play\ntap Euro2016\ntap QuestionCard\ntap ToShop\ntap Close\ntap Close\ntap Answer2\nwait 60\ntap Next\ntap Back", Prefs).Split("\n> ");
    });

    [Fact]
    public void EachBuyButtonStartsItsProductsPurchaseWhichFailsUnpaid()
    {
        var s = First.Value;
        Assert.Contains("tap: Buy No_ads | Buy coins_1000 | Buy coins_2000 | Buy coins_4000 | Buy coins_10000 | Buy coins_500 | Restore | WatchAD | Close | Logs", s[1]);
        var ids = new[] { "removeads_1", "coins_1000", "coins_2000", "coins_4000", "coins_10000", "coins_500" };
        // Chunk i+2 follows the i-th buy: each purchase starts, fails as declined and leaves the
        // coins at 500.
        for (int i = 0; i < 6; i++)
        {
            Assert.Contains("log: Purchasing product asychronously: 'com.garvario.quiz." + ids[i] + "'\nlog: OnPurchaseFailed: FAIL. Product: 'com.garvario.quiz." + ids[i] + "', PurchaseFailureReason: PaymentDeclined\n", s[i + 2]);
            Assert.Contains("Coins: 500\n", s[i + 2]);
        }
        // Yes on Legends with 500 coins shows the not-enough-coins panel; chunk 16 is the shop
        // opened from it.
        Assert.Contains("BuyCoinsNoAdsMessage: Not enough coins", s[15]);
        Assert.Contains("tap: Buy No_ads |", s[16]);
        Assert.Contains("OutOfCoinsMessage: Not enough coins", Next.Value[5]);
        Assert.Contains("tap: Buy No_ads |", Next.Value[6]);
    }

    [Fact]
    public void StoreIsSetUpOnceAtLaunchAndRestoreIsNotSupported()
    {
        var s = First.Value;
        // Store set-up appears in exactly one chunk, the launch output.
        Assert.Single(s, x => x.Contains("OnInitialized"));
        Assert.Contains("log: OnInitialized: PASS\nlog: Available items:\nlog: com.garvario.quiz.coins_1000 -", s[0]);
        Assert.Contains("log: com.garvario.quiz.removeads_1 -", s[0]);
        Assert.Contains("log: RestorePurchases FAIL. Not supported on this platform. Current = Android\n", s[8]);
    }

    [Fact]
    public void WatchAdAddsCoinsCloseShrinksTheShopAndInGameplayWithNoCoinsOpensOutOfCoins()
    {
        var s = First.Value;
        // WatchAD adds 500 to the starting 500 and returns to the menu.
        Assert.Contains("log: Ad shown: default\n== MainMenu ==\n  Coins: 1000\n", s[9]);
        Assert.DoesNotContain("Buy", s[10]);
        Assert.DoesNotContain("Buy", s[17]);
        var next = Next.Value;
        // Closing the shop opened from the out-of-coins panel leads back to that panel, logged as
        // OutOfCoins.
        Assert.DoesNotContain("OutOfCoins", next[6]);
        Assert.Contains("log: OutOfCoins\n", next[7]);
        Assert.Contains("OutOfCoinsMessage: Not enough coins\n  tap: FreeCoinsAd | ToShop | Close | Logs", next[7]);
    }

    [Fact]
    public void MusicFollowsItsButtonsIsKeptRepeatsOutsideGameplayAndGatesTheAnswerSounds()
    {
        var s = First.Value;
        // Chunks 0 to 24 contain no play, so the theme stays silent, past the wrong answer's
        // vibration, until MusicOn at step 25.
        Assert.DoesNotContain("audio: play", string.Concat(s.Take(25)));
        Assert.Contains("log: Vibrate\n", s[20]);
        Assert.Contains("log: audio: play theme\n", s[25]);
        Assert.Contains("log: audio: pause theme\n", s[26]);
        Assert.DoesNotContain("audio", s[27]);
        // The first Music tap after the pause unpauses and then plays the theme again.
        Assert.Contains("log: audio: unpause theme\nlog: 0\nlog: audio: play theme\n", s[28]);
        Assert.Contains("log: audio: pause theme\n", s[29]);
        Assert.Contains("log: audio: play theme\n", s[30]);
        var next = Next.Value;
        // First's music setting was kept, so Next's launch plays the theme before the menu
        // appears.
        Assert.Contains("log: audio: play theme\n== MainMenu", next[0]);
        Assert.Contains("log: audio: play theme\n", next[1]);
        Assert.Equal(2, next[2].Split("audio: play theme").Length); // once a length, though MusicOn restarted it
        // Opening a question stops the theme; the right answer plays its one-off sound, and the
        // following wait plays nothing.
        Assert.Contains("log: audio: stop theme\n", next[5]);
        Assert.Contains("log: audio: play once correct\n", next[9]);
        Assert.DoesNotContain("audio", next[10]);
        Assert.Contains("log: audio: play theme\n", next[12]);
    }

    [Fact]
    public void HelpPanelOpensAndCloses()
    {
        var s = First.Value;
        Assert.Contains("HelpText: Answer the questions", s[11]);
        Assert.Contains("tap: CloseHelp | Logs", s[11]);
        Assert.DoesNotContain("HelpText", s[12]);
        Assert.Contains("tap: Play | Multiplayer | Options | Shop | Help | FreeCoins", s[12]);
    }
}

[Collection("In-process scenes")]
public class PaidStoreTests
{
    [Fact]
    public void EachPaidCoinPackAddsItsCoinsAndNoAdsStopsTheInterstitials()
    {
        // Reading the Lazy makes its one-time set-up run before the scene is loaded again here.
        _ = InProcessScenes.MainMenu.Value;
        Engine.LoadScene("MainMenu");
        Engine.Frame();
        var purchaser = GameObject.FindGameObjectWithTag("Manager").GetComponent<Purchaser>();
        var ads = GameObject.FindGameObjectWithTag("Music").GetComponent<GoogleMobileAdsDemoScript>();
        var label = GameObject.FindGameObjectWithTag("coin").GetComponent<Text>();
        int shown = InterstitialAd.ShownCount;
        // One ShowAds before buying shows that ads count up, so the unchanged count at the end
        // comes from the no-ads product.
        ads.ShowAds();
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        int total = GameManager.Instance.Coins;
        foreach (var (id, coins) in new[] { (Purchaser.ProductConsumableID_500, 500), (Purchaser.ProductConsumableID_1000, 1000), (Purchaser.ProductConsumableID_2000, 2000),
            (Purchaser.ProductConsumableID_4000, 4000), (Purchaser.ProductConsumableID_10000, 10000), (Purchaser.ProductConsumableID_NoAds, 0) })
        {
            // Coin packs add their amounts, and the label tracks the running total; the no-ads
            // product adds nothing and sets noads to 1.
            Assert.Equal(PurchaseProcessingResult.Complete, purchaser.ProcessPurchase(new PurchaseEventArgs(Purchaser.m_StoreController.products.WithID(id))));
            total += coins;
            Assert.Equal(total, GameManager.Instance.Coins);
            Assert.Equal(total.ToString(), label.text);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        ads.ShowAds();
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
    }

    [Fact]
    public void TheOneMusicButtonFlipsTheMusicAndItsSprite()
    {
        _ = InProcessScenes.MainMenu.Value;
        Engine.LoadScene("MainMenu");
        for (int i = 0; i < 30; i++) Engine.Frame();
        var options = UnityEngine.Object.FindObjectOfType<MainMenuOptions>();
        var music = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
        for (int i = 0; i < 2; i++)
        {
            // The expected state is the opposite of the current one, and two passes cover both
            // directions; the MusicOn pref and the sprite name follow it.
            bool playing = !music.isPlaying;
            Assert.True(Engine.Tap("Music"));
            Engine.Frame();
            Assert.Equal(playing, music.isPlaying);
            Assert.Equal(playing ? 1 : 0, PlayerPrefs.GetInt("MusicOn"));
            Assert.Equal(playing ? "music_on" : "music_off", options.musicOn.image.sprite.name);
        }
    }
}
