/*
 * Checks that a first start shows 500 coins, that FreeCoins raises them to 1000, and that the 1000
 * is kept for the next start.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsStartingCoinsFreeCoinsAddAndTheyAreKeptForTheNextStart()
    {
        var prefs = HostRun.NewPrefs("{\"Language\":1,\"FirstTime\":1}");
        var first = HostRun.Play("tap FreeCoins\ntap Nowhere", prefs);
        Assert.Contains("== MainMenu ==\n  Coins: 500\n", first);
        Assert.Contains("> tap FreeCoins", first);
        // Line endings are normalized first. Tapping an unknown name ends the output with this
        // message.
        Assert.EndsWith("no 'Nowhere' to tap on screen\n", first.Replace("\r", ""));
        Assert.Contains("Coins: 1000\n", HostRun.LastScreen(first));
        Assert.Contains("Coins: 1000\n", HostRun.LastScreen(HostRun.Play("", prefs)));
    }
}
