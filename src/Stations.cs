namespace LoFeline;

/// <summary>One internet-radio station: the name the flyout shows and its stream's address.</summary>
public sealed record Station(string DisplayName, string StreamUrl);

/// <summary>
/// The lofi stations, in the order they are tried when one does not answer.
///
/// Edit stations here to add, drop or reorder them; each stream is HTTP or HTTPS, MP3 or AAC.
/// </summary>
internal static class Stations
{
    public static readonly Station[] All =
    {
        new("Lofi on laut.fm", "https://stream.laut.fm/lofi"),
        new("FluxFM Chillhop", "https://streams.fluxfm.de/Chillhop/mp3-128/streams.fluxfm.de/"),
        new("SomaFM Fluid", "https://ice1.somafm.com/fluid-128-mp3"),
    };
}
