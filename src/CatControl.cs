using System.Windows;
using System.Windows.Media;

namespace LoFeline;

/// <summary>
/// LoFeline's little cat, drawn as crisp DIP rectangles — one grid unit is
/// PixelScale × the monitor's DPI scale, rounded down to whole pixels.
/// Head/body fur inks with the theme, the tiny face stays the contrast
/// colour, and the headphones take the accent.
/// </summary>
public sealed class CatControl : FrameworkElement
{
    /// <summary>Drives the headphone tint — accent when playing, gray when not.</summary>
    public bool IsPlaying
    {
        get => (bool)GetValue(IsPlayingProperty);
        set => SetValue(IsPlayingProperty, value);
    }
    public static readonly DependencyProperty IsPlayingProperty =
        DependencyProperty.Register(nameof(IsPlaying), typeof(bool), typeof(CatControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>One art grid unit, in DIPs, before DPI snapping — the control
    /// measures to <see cref="CatArt.BoxWidth"/> × <see cref="CatArt.BoxHeight"/>
    /// units of this.</summary>
    public double PixelScale { get; set; } = 2;

    public CatControl()
    {
        // Aliased edges keep the rectangles hard-edged instead of anti-aliased at their borders.
        RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);

        // Repaint when the theme swaps so the inks match the new window —
        // subscribed only while attached, so detached copies don't leak
        // watchers.
        Loaded += (_, _) => Theme.Changed += OnThemeChanged;
        Unloaded += (_, _) => Theme.Changed -= OnThemeChanged;
    }

    private void OnThemeChanged(object? sender, EventArgs e) => InvalidateVisual();

    /// <summary>
    /// Whole physical pixels per unit, never fewer than 2. For example, PixelScale 2 at 150% gives
    /// floor(3) = 3, and at 125% gives floor(2.5) = 2.
    /// </summary>
    private double UnitFor(DpiScale dpi) =>
        Math.Max(2, Math.Floor(PixelScale * Math.Max(dpi.DpiScaleX, dpi.DpiScaleY)));

    protected override Size MeasureOverride(Size availableSize)
    {
        var dpi = VisualTreeHelper.GetDpi(this);
        double unit = UnitFor(dpi);
        // Returns the box size in DIPs. For example, unit 3 at 150% gives 15·3/1.5 × 12·3/1.5 = 30
        // × 24 DIPs.
        return new Size(CatArt.BoxWidth * unit / dpi.DpiScaleX, CatArt.BoxHeight * unit / dpi.DpiScaleY);
    }

    protected override void OnRender(DrawingContext dc)
    {
        double width = ActualWidth, height = ActualHeight;
        // Nothing is drawn before layout gives the control a size.
        if (width <= 0 || height <= 0) return;

        // Transparent backing — the icon has no plate.
        dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, width, height));

        bool appDark = Theme.IsAppDark;
        var fur = Freeze(appDark
            ? Color.FromRgb(0xE8, 0xE8, 0xEA) // appDarkInk
            : Color.FromRgb(0x1D, 0x1D, 0x1F)); // inkPrimary
        // The little face reads as the background shows through — the frame's
        // background.
        var face = Freeze(appDark
            ? Color.FromRgb(0x28, 0x28, 0x2B) // appDarkBackground
            : Color.FromRgb(0xF4, 0xF4, 0xF7)); // background
        // The brushes are rebuilt on every render, so a theme, accent or IsPlaying change shows on
        // the next repaint.
        var headphones = Freeze(IsPlaying
            ? Theme.Accent
            : Color.FromRgb(0x6E, 0x6E, 0x73)); // inkSecondary

        var dpi = VisualTreeHelper.GetDpi(this);
        double unit = UnitFor(dpi);
        double boxWidth = CatArt.BoxWidth * unit / dpi.DpiScaleX;
        double boxHeight = CatArt.BoxHeight * unit / dpi.DpiScaleY;
        // The centring offset is rounded in physical pixels and converted back, so the crisp
        // origin from LayoutCrisp stays on a device pixel.
        double offsetX = Math.Round((width - boxWidth) * dpi.DpiScaleX / 2) / dpi.DpiScaleX;
        double offsetY = Math.Round((height - boxHeight) * dpi.DpiScaleY / 2) / dpi.DpiScaleY;
        dc.PushTransform(new TranslateTransform(offsetX, offsetY));
        // Paint order matters: headphones first, under the fur, and the face last, so it cuts
        // through the fur.
        Fill(dc, CatArt.Headphones, headphones, unit, dpi);
        Fill(dc, CatArt.Fur, fur, unit, dpi);
        Fill(dc, CatArt.Face, face, unit, dpi);
        dc.Pop();
    }

    /// <summary>
    /// Freezing makes the brush read-only, so WPF does not track it for changes.
    /// </summary>
    internal static SolidColorBrush Freeze(Color color)
    {
        var brush = new SolidColorBrush(color);
        brush.Freeze();
        return brush;
    }

    /// <summary>
    /// Crisp pixel-perfect fill via <see cref="CatArt.LayoutCrisp"/>.
    /// </summary>
    private static void Fill(
        DrawingContext dc, IReadOnlyList<CatArt.Pixel> pixels,
        Brush brush, double unit, DpiScale dpi)
    {
        foreach (var r in CatArt.LayoutCrisp(pixels, unit, dpi.DpiScaleX, dpi.DpiScaleY))
            dc.DrawRectangle(brush, null, new Rect(r.X, r.Y, r.W, r.H));
    }
}
