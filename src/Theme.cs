using System.Windows.Media;
using Microsoft.Win32;

namespace LoFeline;

/// <summary>
/// The Windows theme and accent colour, read from the registry on every call, so a change the
/// user makes shows on the next repaint without a restart.
/// </summary>
internal static class Theme
{
    private const string PersonalizeKey =
        @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

    /// <summary>Where Windows keeps the accent colour it draws with, as 0xAABBGGRR.</summary>
    private const string DwmKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\DWM";

    /// <summary>Windows' own default accent, for when the registry holds none.</summary>
    private static readonly Color DefaultAccent = Color.FromRgb(0x00, 0x78, 0xD4);

    /// <summary>Raised when the user changes the Windows theme or accent colour, so the cat
    /// repaints in the new inks.</summary>
    public static event EventHandler? Changed;

    /// <summary>
    /// Subscribing once for the app's lifetime is fine here: the class is static, so nothing
    /// leaks.
    /// </summary>
    static Theme() =>
        SystemEvents.UserPreferenceChanged += (_, _) => Changed?.Invoke(null, EventArgs.Empty);

    /// <summary>Apps' mode; light when Windows does not say, as on Windows before 10.</summary>
    public static bool IsAppDark => IsDark("AppsUseLightTheme");

    /// <summary>The taskbar's mode, which can differ from the apps' mode, so the tray icon reads
    /// this one.</summary>
    public static bool IsSystemDark => IsDark("SystemUsesLightTheme");

    /// <summary>The user's accent colour, always opaque.</summary>
    public static Color Accent => Registry.GetValue(DwmKey, "AccentColor", null) is int abgr
        ? Color.FromRgb((byte)abgr, (byte)(abgr >> 8), (byte)(abgr >> 16))
        : DefaultAccent;

    private static bool IsDark(string lightValueName) =>
        Registry.GetValue(PersonalizeKey, lightValueName, null) is 0;
}
