/*
 * Checks ArabicFix.Fix's wrapping. Each 10 units of width hold one character, and overlong words
 * are split with a hyphen. Wrapping comes before shaping, so each line is shaped on its own.
 */
using System.Threading.Tasks;
using Xunit;

public class ArabicFixTests
{
    // Latin text passes the shaping unchanged, so these show the wrapping alone.
    [Theory]
    [InlineData("aaa bbb ccc", 75, "aaa bbb\nccc")]
    [InlineData("aaa bb ccc", 70, "aaa bb \nccc")]
    [InlineData("well-known", 50, "well-\nknown")]
    [InlineData("aaa\tbbb", 50, "aaa\t\nbbb")]
    [InlineData("abcdefghij", 40, "abc-\ndef-\nghij")]
    [InlineData("ab abcdefgh", 40, "ab \nabc-\ndef-\ngh")]
    public void WrapsAtOneCharacterPer10UnitsHyphenatingLongWords(string text, float width, string shown)
    {
        Assert.Equal(shown, ArabicFix.Fix(text, false, false, width));
    }

    [Fact]
    public async Task WidthsUnderTwoCharactersStillBreakWordsTwoCharactersALine()
    {
        foreach (var width in new[] { 5f, 15f })
        {
            // Each wrap is raced against a five-second delay, so one that never ends fails instead
            // of hanging.
            var wrap = Task.Run(() => ArabicFix.Fix("abc", false, false, width));
            Assert.Same(wrap, await Task.WhenAny(wrap, Task.Delay(5000)));
            Assert.Equal("a-\nbc", await wrap);
        }
    }

    [Fact]
    public void WrapsBeforeShapingAndShapesEachLineOnItsOwn()
    {
        Assert.Equal(" \uFE90\uFE91\n\u0661\u0662", ArabicFix.Fix("بب 12", 30));
    }

}
