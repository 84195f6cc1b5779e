using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace LoFeline;

/// <summary>
/// Windows 11 DWM helpers: immersive dark frame, rounded corners and the
/// transient-window system backdrop for the flyout.
/// </summary>
internal static partial class Dwm
{
    private const int UseImmersiveDarkMode = 20;
    private const int WindowCornerPreference = 33;
    private const int SystemBackdropType = 38;
    private const int CornerRound = 2;
    private const int BackdropTransientWindow = 3;

    public static bool TryApplyFlyoutBackdrop(Window window, bool dark)
    {
        // The handle is 0 until the window's HWND exists, so call this once the source is
        // initialised.
        nint hwnd = new WindowInteropHelper(window).Handle;
        if (hwnd == 0) return false;

        // Immersive dark frame and rounded corners, then the transient
        // backdrop.
        int darkFrame = dark ? 1 : 0;
        // The frame and corner results are ignored; only the backdrop call decides success.
        DwmSetWindowAttribute(hwnd, UseImmersiveDarkMode, ref darkFrame, sizeof(int));
        int round = CornerRound;
        DwmSetWindowAttribute(hwnd, WindowCornerPreference, ref round, sizeof(int));

        int backdrop = BackdropTransientWindow;
        // A non-zero HRESULT means this Windows build has no such backdrop, so the caller keeps
        // its own background.
        if (DwmSetWindowAttribute(hwnd, SystemBackdropType, ref backdrop, sizeof(int)) != 0)
            return false;

        // A backdrop behind a client area that still paints itself shows as a
        // dark plate — let it through.
        if (PresentationSource.FromVisual(window) is HwndSource source
            && source.CompositionTarget is { } target)
            target.BackgroundColor = Colors.Transparent;

        // All margins −1 extends the frame across the whole client area, so the backdrop shows
        // behind every part of it.
        var extend = new Margins { Left = -1, Right = -1, Top = -1, Bottom = -1 };
        DwmExtendFrameIntoClientArea(hwnd, ref extend);
        return true;
    }

    [LibraryImport("dwmapi.dll")]
    private static partial int DwmSetWindowAttribute(nint hwnd, int attribute, ref int value, int size);

    [LibraryImport("dwmapi.dll")]
    private static partial int DwmExtendFrameIntoClientArea(nint hwnd, ref Margins margins);

    // MARGINS for DwmExtendFrameIntoClientArea.
    private struct Margins { public int Left, Right, Top, Bottom; }
}
