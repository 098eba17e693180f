using ArabicSupport;
using Xunit;

public class ArabicFixerTests
{
    [Theory]
    [InlineData("ب", "\uFE8F")]
    [InlineData("بب", "\uFE90\uFE91")]
    [InlineData("ببب", "\uFE90\uFE92\uFE91")]
    [InlineData("با", "\uFE8E\uFE91")]
    [InlineData("اب", "\uFE8F\uFE8D")]
    [InlineData("بدب", "\uFE8F\uFEAA\uFE91")]
    [InlineData("بءب", "\uFE8F\uFE80\uFE8F")]
    [InlineData("يـي", "\uFEF2\u0640\uFEF3")]
    public void LettersTakeTheirFormFromTheirNeighbours(string text, string shown)
    {
        Assert.Equal(shown, ArabicFixer.Fix(text, true, false));
    }

    [Theory]
    [InlineData("لا", "\uFEFB")]
    [InlineData("لآ", "\uFEF5")]
    [InlineData("لأ", "\uFEF7")]
    [InlineData("لإ", "\uFEF9")]
    [InlineData("بلا", "\uFEFC\uFE91")]
    [InlineData("لاب", "\uFE8F\uFEFB")]
    public void LamAlefBecomesOneLigature(string text, string shown)
    {
        Assert.Equal(shown, ArabicFixer.Fix(text, true, false));
    }

    [Fact]
    public void TashkeelKeepsJoiningAndIsShownOrDropped()
    {
        Assert.Equal("\uFE90\uFE91\u064E", ArabicFixer.Fix("بَب", true, false));
        Assert.Equal("\uFE90\uFE91", ArabicFixer.Fix("بَب", false, false));
        Assert.Equal("\uFEFB", ArabicFixer.Fix("لَا", false, false));
    }

    [Fact]
    public void DigitsAndLatinRunsKeepTheirOrder()
    {
        Assert.Equal("12 abc \uFE8F", ArabicFixer.Fix("ب abc 12", true, false));
        Assert.Equal("\u0661\u0662 \uFE8F", ArabicFixer.Fix("ب 12", true, true));
        Assert.Equal("Score \u0661\u0660", ArabicFixer.Fix("Score 10"));
        Assert.Equal("Hello World 10", ArabicFixer.Fix("Hello World 10", true, false));
    }

    [Fact]
    public void EachLineIsFixedInPlace()
    {
        Assert.Equal("\uFE8F\n\uFE90\uFE91\nab", ArabicFixer.Fix("ب\nبب\nab"));
    }
}
