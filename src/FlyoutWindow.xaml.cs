using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Screen = System.Windows.Forms.Screen;

namespace LoFeline;

/// <summary>
/// The flyout that right-clicking the tray icon opens: the cat, a quip, the station, play/pause
/// and Quit. It hides rather than closes, so it keeps its state between openings.
/// </summary>
public sealed partial class FlyoutWindow : Window
{
    private readonly LoFelinePlayer _player;

    /// <summary>Set only on exit; until then closing (Alt+F4) hides the flyout.</summary>
    private bool _closingForShutdown;

    public FlyoutWindow(LoFelinePlayer player)
    {
        _player = player;
        InitializeComponent();
        _player.PropertyChanged += (_, _) => ShowPlayer();
        ShowPlayer();
    }

    /// <summary>
    /// Precedence is error, then loading, then playing, then idle, as in the tray's tooltip. The
    /// quip is picked again on every change, never the one showing now.
    /// </summary>
    private void ShowPlayer()
    {
        Cat.IsPlaying = _player.IsPlaying;
        Subtitle.Text = _player.ErrorMessage
            ?? (_player.IsLoading ? CatLines.Pick(CatLines.Searching, Subtitle.Text)
                : _player.IsPlaying ? CatLines.Pick(CatLines.Playing, Subtitle.Text)
                : CatLines.Idle);
        StationName.Text = _player.CurrentStation.DisplayName;
        PlayButton.Content = _player.IsPlaying || _player.IsLoading ? "Pause" : "Play";
    }

    /// <summary>
    /// Hides the flyout when it is shown; else shows it beside <paramref name="cursor"/>, in
    /// device pixels, kept inside that screen's working area.
    /// </summary>
    public void Toggle(System.Drawing.Point cursor)
    {
        if (IsVisible)
        {
            Hide();
            return;
        }

        // The handle must exist before the backdrop can be applied and the DPI read, and the
        // layout must be current so the size is known before the flyout shows.
        new WindowInteropHelper(this).EnsureHandle();
        ApplyLook();
        UpdateLayout();

        var dpi = VisualTreeHelper.GetDpi(this);
        var area = Screen.FromPoint(cursor).WorkingArea;
        // Above the cursor and centred on it, then pushed inside the working area, so it clears a
        // taskbar on any edge.
        Left = Math.Clamp(cursor.X / dpi.DpiScaleX - ActualWidth / 2,
            area.Left / dpi.DpiScaleX, area.Right / dpi.DpiScaleX - ActualWidth);
        Top = Math.Clamp(cursor.Y / dpi.DpiScaleY - ActualHeight,
            area.Top / dpi.DpiScaleY, area.Bottom / dpi.DpiScaleY - ActualHeight);
        Show();
        Activate();
    }

    /// <summary>
    /// Applied on every show, so a theme change shows. The window paints its own background only
    /// where Windows has no transient backdrop to show through it.
    /// </summary>
    private void ApplyLook()
    {
        bool appDark = Theme.IsAppDark;
        Background = Dwm.TryApplyFlyoutBackdrop(this, appDark)
            ? Brushes.Transparent
            : CatControl.Freeze(appDark ? Color.FromRgb(0x28, 0x28, 0x2B) : Color.FromRgb(0xF4, 0xF4, 0xF7));
        Foreground = CatControl.Freeze(appDark ? Color.FromRgb(0xE8, 0xE8, 0xEA) : Color.FromRgb(0x1D, 0x1D, 0x1F));
    }

    private void OnDeactivated(object? sender, EventArgs e) => Hide();

    private void OnPlayClick(object sender, RoutedEventArgs e) => _player.Toggle();

    /// <summary>Shutdown runs App.OnExit, which tears down the tray icon and the player.</summary>
    private void OnQuitClick(object sender, RoutedEventArgs e) => Application.Current.Shutdown();

    protected override void OnClosing(CancelEventArgs e)
    {
        if (!_closingForShutdown)
        {
            e.Cancel = true;
            Hide();
        }
        base.OnClosing(e);
    }

    public void CloseForShutdown()
    {
        _closingForShutdown = true;
        Close();
    }
}
