/*
 * Starts the tray app. A named mutex keeps a single instance running. The player, flyout and tray
 * icon are then built and wired so tray clicks drive the player and every player property change
 * refreshes the tray's icon and tooltip. Exit tears them down.
 */
using System.Windows;
using System.Windows.Forms;
using WpfApplication = System.Windows.Application;

namespace LoFeline;

/// <summary>
/// LoFeline — a tiny lofi radio that lives in the tray. Left-click the
/// mini cat-headphones icon to play or pause; right-click for the flyout.
/// </summary>
public partial class App : WpfApplication
{
    private Mutex? _instanceMutex;
    private LoFelinePlayer? _player;
    private TrayIcon? _tray;
    private FlyoutWindow? _flyout;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Holding the mutex for the whole run means a second launch sees first == false and shuts
        // down before any tray icon appears.
        _instanceMutex = new Mutex(true, @"Local\LoFeline.SingleInstance", out bool first);
        if (!first)
        {
            Shutdown();
            return;
        }

        _player = new LoFelinePlayer();
        _flyout = new FlyoutWindow(_player);
        _tray = new TrayIcon();

        _tray.LeftClicked += (_, _) => _player.Toggle();
        _tray.RightClicked += (_, _) =>
            _flyout.Toggle(Cursor.Position);
        _player.PropertyChanged += (_, _) => UpdateTray();
        UpdateTray();
    }

    private void UpdateTray()
    {
        if (_player == null || _tray == null) return;
        _tray.SetPlaying(_player.IsPlaying);
        // An error outranks loading, which outranks playing; the idle text is the fallback.
        _tray.SetTooltip(_player.ErrorMessage != null
            ? "LoFeline — no station answered"
            : _player.IsLoading
                ? "LoFeline — finding a station…"
                : _player.IsPlaying
                    ? $"LoFeline — {_player.CurrentStation.DisplayName}"
                    : "LoFeline — click for lofi beats");
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // The flyout closes before the player it holds is disposed.
        _flyout?.CloseForShutdown();
        _tray?.Dispose();
        _player?.Dispose();
        _instanceMutex?.Dispose();
        base.OnExit(e);
    }
}
