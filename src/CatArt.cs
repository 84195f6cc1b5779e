namespace LoFeline;

/// <summary>
/// LoFeline's one little face, drawn as integer grid rectangles — one grid
/// cell is one unit. The grid is artwork-only (no margin): BoxWidth/BoxHeight
/// add the transparent margin around the art's own bounding box, and
/// Layout()/LayoutCrisp() centre the art in that box.
/// </summary>
public static class CatArt
{
    /// <summary>The full grid is 16 wide × 14 tall.</summary>
    public const int GridWidth = 16;
    public const int GridHeight = 14;

    /// <summary>Transparent margin added to the art's bounding box, in grid units.</summary>
    private const double MarginUnits = 1;

    // ─── The design (one grid unit = one pixel) ───
    // Stay inside the grid. The face is drawn on top of the fur; the
    // headphones are drawn beneath the fur.

    /// <summary>The head/body shape, in the theme's primary ink.</summary>
    public static readonly Pixel[] Fur =
    [
        new( 3, 2, 2, 2), new(11, 2, 2, 2), // the two ears
        new( 3, 4, 10, 5),                  // the face
        new( 4, 9, 8, 4),                   // the body
    ];

    /// <summary>The little face, knocked out to the background colour so it
    /// reads at tray size: two dot eyes and a mouth.</summary>
    public static readonly Pixel[] Face =
    [
        new(5, 6, 1, 1), new(10, 6, 1, 1),  // two dot eyes
        new(7, 7, 2, 1),                    // the mouth
    ];

    /// <summary>The headphones, in the accent colour while playing and gray
    /// otherwise.</summary>
    public static readonly Pixel[] Headphones =
    [
        new(3, 3, 10, 1),              // the headband
        new(1, 4, 2, 4), new(13, 4, 2, 4), // the two ear-cup speakers
    ];

    /// <summary>The art's own centre point (its bounding box's centre), so
    /// Layout/LayoutCrisp can shift it to the frame's centre independently of
    /// the extra margin around it.</summary>
    private static readonly double CentreX;
    private static readonly double CentreY;

    /// <summary>The art's own bounding box — independent of the transparent
    /// frame margin.</summary>
    private static readonly double ContentWidth;
    private static readonly double ContentHeight;

    /// <summary>The frame's width and height: the art's bounding box plus the
    /// transparent margin.</summary>
    public static double BoxWidth => ContentWidth + MarginUnits;
    public static double BoxHeight => ContentHeight + MarginUnits;

    /// <summary>
    /// Static field initialisers run before this body, so Fur, Face and Headphones are already
    /// filled in here.
    /// </summary>
    static CatArt()
    {
        Pixel[] all = [.. Fur, .. Face, .. Headphones];
        double minX = all.Min(p => p.X);
        double maxX = all.Max(p => p.X + p.W);
        double minY = all.Min(p => p.Y);
        double maxY = all.Max(p => p.Y + p.H);
        CentreX = (minX + maxX) / 2.0;
        CentreY = (minY + maxY) / 2.0;
        ContentWidth = maxX - minX;
        ContentHeight = maxY - minY;
    }

    /// <summary>One pixel: a rectangle on the 16×14 grid, in grid units.</summary>
    public readonly record struct Pixel(int X, int Y, int W, int H);

    /// <summary>
    /// Fit the art, centred, into an arbitrary rect, rounding every edge to a
    /// whole unit.
    /// </summary>
    public static List<(double X, double Y, double W, double H)> Layout(
        IReadOnlyList<Pixel> pixels, double width, double height)
    {
        // Uniform scale limited by the tighter axis, so the art keeps its aspect ratio and may
        // leave slack on the other axis.
        double scale = Math.Min(width / BoxWidth, height / BoxHeight);
        double left = width / 2 - CentreX * scale;
        double top = height / 2 - CentreY * scale;

        var result = new List<(double X, double Y, double W, double H)>(pixels.Count);
        foreach (var p in pixels)
        {
            // Each edge is rounded on its own rather than rounding x and w separately, so
            // rectangles that share an edge still meet with no gap or overlap.
            double x1 = Math.Round(left + p.X * scale);
            double y1 = Math.Round(top + p.Y * scale);
            double x2 = Math.Round(left + (p.X + p.W) * scale);
            double y2 = Math.Round(top + (p.Y + p.H) * scale);
            result.Add((x1, y1, x2 - x1, y2 - y1));
        }
        return result;
    }

    /// <summary>
    /// Crisp pixel-perfect layout — the math CatControl.OnRender uses to draw
    /// its cat. One unit is a whole number of physical pixels and the origin
    /// is snapped to a whole pixel; the results are divided by the DPI scale,
    /// so they are DIPs ready to hand to DrawingContext.DrawRectangle as-is.
    /// </summary>
    public static List<(double X, double Y, double W, double H)>
        LayoutCrisp(IReadOnlyList<Pixel> pixels, double unit, double scaleX, double scaleY)
    {
        // Origin snapped to a physical-pixel boundary — a fractional start
        // would blur the cat's left/top edges differently from its right/bottom.
        double startX = Math.Round(BoxWidth * unit / 2 - CentreX * unit);
        // With unit 2: (15·2/2 − 8·2, 12·2/2 − 7.5·2) = (−1, −3). The art's top-left (1, 2) then
        // lands at physical pixel (1, 1), half a unit inside the box.
        double startY = Math.Round(BoxHeight * unit / 2 - CentreY * unit);
        var result = new List<(double X, double Y, double W, double H)>(pixels.Count);
        foreach (var p in pixels)
        {
            // Coordinates are whole physical pixels until this division, so every edge falls on a
            // device pixel at any DPI.
            result.Add((
                (startX + p.X * unit) / scaleX,
                (startY + p.Y * unit) / scaleY,
                p.W * unit / scaleX,
                p.H * unit / scaleY));
        }
        return result;
    }
}
