using Xunit;

namespace LoFeline.Tests;

public sealed class CatArtTests
{
    private static readonly CatArt.Pixel[] AllPixels = [.. CatArt.Fur, .. CatArt.Face, .. CatArt.Headphones];

    [Fact]
    public void BoxIsTheArtsBoundingBoxPlusTheMargin()
    {
        Assert.Equal(15, CatArt.BoxWidth);
        Assert.Equal(12, CatArt.BoxHeight);
    }

    [Fact]
    public void LayoutCrispPutsTheArtsTopLeftAtPhysicalPixelOneOne()
    {
        var rects = CatArt.LayoutCrisp(AllPixels, 2, 1, 1);

        Assert.Equal(1, rects.Min(r => r.X));
        Assert.Equal(1, rects.Min(r => r.Y));
    }

    [Fact]
    public void LayoutCrispPutsEveryEdgeOnAWholeDevicePixelAtScaleOneAndAHalf()
    {
        const double scale = 1.5;
        foreach (var r in CatArt.LayoutCrisp(AllPixels, 3, scale, scale))
            foreach (double edge in new[] { r.X, r.Y, r.X + r.W, r.Y + r.H })
                Assert.Equal(Math.Round(edge * scale), edge * scale, 9);
    }

    [Fact]
    public void LayoutKeepsTheArtCentredInsideTheRectWithSharedEdgesMeeting()
    {
        // The small-icon size, where one grid unit is a fraction of a pixel.
        const double width = 16, height = 16;
        var rects = CatArt.Layout(AllPixels, width, height);
        double left = rects.Min(r => r.X), right = rects.Max(r => r.X + r.W);
        double top = rects.Min(r => r.Y), bottom = rects.Max(r => r.Y + r.H);

        Assert.True(left >= 0 && top >= 0 && right <= width && bottom <= height);
        Assert.InRange(left - (width - right), -1, 1);
        Assert.InRange(top - (height - bottom), -1, 1);

        var fur = CatArt.Layout(CatArt.Fur, width, height);
        var (face, body) = (fur[2], fur[3]);
        Assert.Equal(face.Y + face.H, body.Y);
    }
}
