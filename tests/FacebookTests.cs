/*
 * Runs the built host as a separate process, with Facebook sign-in and the backend's player list
 * given through environment variables, and checks the menus, friend list, challenge and match
 * screens it prints. A second class serves pictures from a local HttpListener and drives
 * TextureDownloader one engine frame at a time to check its cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class FacebookTests
{
    /// <summary>
    /// The printed form of a profile picture line: the graph URL, then the Facebook id, then the
    /// fixed 210 by 210 size.
    /// </summary>
    const string Pic = "Picture: [picture https://graph.facebook.com/", Size = "/picture?width=210&height=210]\n";

    [Fact]
    public void SignedInTheMenuWelcomesTheNameAndTheFriendsAndTheFacebookChallengeShowPictures()
    {
        var players = Path.GetTempFileName();
        File.WriteAllText(players, "[{\"id\":\"karim\",\"name\":\"Karim\",\"facebookId\":\"100001\",\"online\":true},{\"id\":\"nour\",\"name\":\"Nour\",\"facebookId\":\"\",\"online\":false}]");
        // FB_USER_ID and FB_USER_NAME sign the player in, and GAMESPARKS_PLAYERS hands the host
        // the two-player file written just above.
        var o = HostRun.Play("wait 1\ntap Multiplayer\ntap Friends\ntap Challenge\nwait 3", null, ("FB_USER_ID", "555"), ("FB_USER_NAME", "رامي"), ("GAMESPARKS_PLAYERS", players));
        Assert.Contains("Welcome: Welcome \n  FBName: رامي\n", o);
        // Prefs with Language 0, rather than HostRun's default of 1, expect the name to come out
        // as ArabicFixer.Fix makes it.
        var arabic = HostRun.Play("wait 1", HostRun.NewPrefs("{\"Language\":0,\"FirstTime\":1}"), ("FB_USER_ID", "555"), ("FB_USER_NAME", "رامي"));
        Assert.Contains("FBName: " + ArabicSupport.ArabicFixer.Fix("رامي") + "\n", arabic);
        // Only Karim, the one entry with a Facebook id, gets a picture line; Nour, with an empty
        // id, is listed by name alone.
        Assert.Contains("  Friend" + Pic + "100001" + Size + "  FriendName: Karim\n  FriendName: Nour\n", o);
        Assert.Contains("  Challenger" + Pic + "100001" + Size + "  ChallengeMessage: Waiting for Karim to respond", o);
        Assert.StartsWith("== MultiplayerGameplay ==\n  Player" + Pic + "555" + Size + "  PlayerName: رامي\n  Challenger" + Pic + "100001" + Size + "  ChallengerName: Karim\n  Timer",
            HostRun.LastScreen(o));
    }

    [Fact]
    public void NotSignedInTheWelcomeStaysHiddenTheDeviceNameIsUsedAndTheLogsButtonTogglesTheLog()
    {
        var o = HostRun.Play("tap Logs\ntap Logs\ntap Multiplayer\ntap Friends\ntap Challenge\nwait 3");
        Assert.DoesNotContain("Welcome", o);
        // The first Logs tap lists log lines under the menu, and the second hides them, so the tap
        // row follows directly.
        Assert.Contains("> tap Logs\n== MainMenu ==\n  Coins: 500\n  MusicOn: [picture music_off]\n  gui: OnInitialized: PASS\n    Available items:", o);
        Assert.Contains("> tap Logs\n== MainMenu ==\n  Coins: 500\n  MusicOn: [picture music_off]\n  tap: ", o);
        Assert.StartsWith("== MultiplayerGameplay ==\n  PlayerName: Player\n  Challenger" + Pic + "100001" + Size + "  ChallengerName: Karim\n", HostRun.LastScreen(o));
    }

    [Fact]
    public void TheExampleMenusShowTheRefreshedTokenAndTheAppLinks()
    {
        var user = new[] { ("FB_USER_ID", "555"), ("FB_USER_NAME", "Rami"), ("FB_APP_LINK", "https://fb.me/quiz") };
        Assert.Contains("> tap Refresh Access Token\n== AccessTokenMenu ==\n  gui: {\"user_id\":\"555\",\"access_token\":\"token-555-1\"}", HostRun.Start("AccessTokenMenu", "tap Refresh Access Token", null, user));
        Assert.Contains("> tap Fetch Deferred App Link\n== AppLinks ==\n  gui: {\"url\":\"https://fb.me/quiz\"}", HostRun.Start("AppLinks", "tap Fetch Deferred App Link", null, user));
        // Without the user variables, the app link comes back as an empty url.
        Assert.Contains("> tap Get App Link\n== AppLinks ==\n  gui: {\"url\":\"\"}", HostRun.Start("AppLinks", "tap Get App Link"));
    }
}

[Collection("Engine")]
public class TextureDownloaderTests
{
    [Fact]
    public void APictureIsDownloadedOnceThenTakenFromTheCacheAndAFailedOneIsNeitherGivenNorKept()
    {
        // Port 0 lets the system choose a free port, and the listener is stopped at once so
        // HttpListener can take that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var site = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(site);
        server.Start();
        int asked = 0;
        var png = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 40, 0, 0, 0, 30 };
        _ = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var c = await server.GetContextAsync();
                // Counts every request, so the test can tell a cached answer from a new download.
                Interlocked.Increment(ref asked);
                if (c.Request.Url.AbsolutePath == "/me.png") c.Response.OutputStream.Write(png);
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        });
        var downloader = new GameObject("Downloader").AddComponent<TextureDownloader>();
        var got = new List<Sprite>();
        // Pumps up to frames engine frames, 10 ms apart, and stops early once until holds.
        void Run(Func<bool> until, int frames = 200) { for (int i = 0; i < frames && !until(); i++) { Thread.Sleep(10); Engine.Frame(); } }
        Engine.Frame();

        downloader.GetImage(site + "me.png", got.Add);
        Run(() => got.Count == 1);
        // The second request is answered from the cache at once: no frame is run, and the same
        // Sprite instance comes back.
        downloader.GetImage(site + "me.png", got.Add);
        Assert.Equal(2, got.Count);
        Assert.Same(got[0], got[1]);
        Assert.Equal((40, 30), (got[0].texture.width, got[0].texture.height));

        downloader.GetImage(site + "none.png", got.Add);
        // asked reaching 2 shows the 404 was fetched; the 20 extra frames give a callback time to
        // arrive, and none may.
        Run(() => asked == 2);
        Run(() => false, 20);
        downloader.GetImage(site + "none.png", got.Add);
        // asked going to 3 shows the failure was not cached, and got staying at 2 shows no sprite
        // was given for it.
        Run(() => asked == 3);
        Assert.Equal((2, 3), (got.Count, asked));
        // Destroying the downloader and running a frame leaves no live downloader in the shared
        // engine for the collection's next test.
        UnityEngine.Object.Destroy(downloader.gameObject);
        Engine.Frame();
    }
}
