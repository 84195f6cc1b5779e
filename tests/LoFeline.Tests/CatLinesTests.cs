using Xunit;

namespace LoFeline.Tests;

public sealed class CatLinesTests
{
    [Fact]
    public void PickNeverGivesTheSameLineTwiceInARow()
    {
        string previous = CatLines.Pick(CatLines.Playing, "");
        for (int i = 0; i < 1000; i++)
        {
            string line = CatLines.Pick(CatLines.Playing, previous);
            Assert.NotEqual(previous, line);
            Assert.Contains(line, CatLines.Playing);
            previous = line;
        }
    }

    [Fact]
    public void PickGivesASingleLineAsIsAndAnEmptyStringForNoLines()
    {
        Assert.Equal("Purr", CatLines.Pick(["Purr"], "Purr"));
        Assert.Equal(string.Empty, CatLines.Pick([], "Purr"));
    }
}
