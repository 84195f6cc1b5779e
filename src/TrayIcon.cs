using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LoFeline;

/// <summary>
/// The mini cat-headphones icon in the tray: left-click plays or pauses, right-click opens the
/// flyout. It has no context menu, since right-click is the flyout.
/// </summary>
public sealed partial class TrayIcon : IDisposable
{
    private readonly NotifyIcon _notifyIcon = new();

    /// <summary>The icon handle shown now, freed when the next one replaces it, so play and
    /// pause leak no handles.</summary>
    private nint _iconHandle;

    public TrayIcon()
    {
        _notifyIcon.MouseClick += (_, e) =>
        {
            if (e.Button == MouseButtons.Left) LeftClicked?.Invoke(this, EventArgs.Empty);
            else if (e.Button == MouseButtons.Right) RightClicked?.Invoke(this, EventArgs.Empty);
        };
        SetPlaying(false);
        _notifyIcon.Visible = true;
    }

    public event EventHandler? LeftClicked;
    public event EventHandler? RightClicked;

    /// <summary>
    /// Redraws the cat with CatControl's inks and paint order, in the taskbar's mode rather than
    /// the apps', since the icon sits on the taskbar.
    /// </summary>
    public void SetPlaying(bool playing)
    {
        Size size = SystemInformation.SmallIconSize;
        bool systemDark = Theme.IsSystemDark;
        var accent = Theme.Accent;
        using var bitmap = new Bitmap(size.Width, size.Height);
        using (var graphics = Graphics.FromImage(bitmap))
        {
            Fill(graphics, CatArt.Headphones, playing
                ? Color.FromArgb(accent.R, accent.G, accent.B)
                : Color.FromArgb(0x6E, 0x6E, 0x73), size);
            Fill(graphics, CatArt.Fur, systemDark
                ? Color.FromArgb(0xE8, 0xE8, 0xEA)
                : Color.FromArgb(0x1D, 0x1D, 0x1F), size);
            Fill(graphics, CatArt.Face, systemDark
                ? Color.FromArgb(0x28, 0x28, 0x2B)
                : Color.FromArgb(0xF4, 0xF4, 0xF7), size);
        }

        nint previous = _iconHandle;
        _iconHandle = bitmap.GetHicon();
        _notifyIcon.Icon = Icon.FromHandle(_iconHandle);
        if (previous != 0) DestroyIcon(previous);
    }

    public void SetTooltip(string text) => _notifyIcon.Text = text;

    /// <summary>Hides the icon before freeing it, so no icon stays in the tray after exit.</summary>
    public void Dispose()
    {
        _notifyIcon.Visible = false;
        _notifyIcon.Dispose();
        DestroyIcon(_iconHandle);
    }

    /// <summary>
    /// <see cref="CatArt.Layout"/> rounds every edge to a whole pixel, so the rectangles fill
    /// exact pixels with no anti-aliased seams.
    /// </summary>
    private static void Fill(Graphics graphics, IReadOnlyList<CatArt.Pixel> pixels, Color color, Size size)
    {
        using var brush = new SolidBrush(color);
        foreach (var r in CatArt.Layout(pixels, size.Width, size.Height))
            graphics.FillRectangle(brush, (float)r.X, (float)r.Y, (float)r.W, (float)r.H);
    }

    [LibraryImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static partial bool DestroyIcon(nint handle);
}
