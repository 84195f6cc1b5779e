namespace LoFeline;

/// <summary>
/// The little cat's lines — random quips for the flyout's subtitle.
///
/// Edit lines here to change tone, localise, or expand the set.
/// </summary>
internal static class CatLines
{
    /// <summary>The subtitle while something is actually playing.</summary>
    public static readonly string[] Playing =
    {
        "Purring along",
        "Paws on the beat",
        "Tail keeping time",
        "Curled up in the groove",
        "Kneading to the rhythm",
        "Whiskers twitching along",
        "Loafing to the lofi",
        "Napping on the downbeat",
    };

    /// <summary>The subtitle while a station is being found.</summary>
    public static readonly string[] Searching =
    {
        "Sniffing out a station…",
        "On the prowl…",
        "Stalking a signal…",
        "Ears up, hunting…",
        "Following the scent…",
        "Pouncing on a station…",
    };

    public const string Idle = "Click for lofi beats";

    /// <summary>A random line other than <paramref name="previous"/>, so the
    /// same line never shows twice in a row. With fewer than two lines the
    /// only line (or an empty string) comes back as is.</summary>
    public static string Pick(string[] lines, string previous)
    {
        // Guards the loop below: with zero or one line, it could never find a different line.
        if (lines.Length < 2)
            return lines.Length == 0 ? string.Empty : lines[0];
        string line;
        do
        {
            // Retries until the line differs from previous. With at least two distinct lines this
            // ends almost surely.
            line = lines[Random.Shared.Next(lines.Length)];
        } while (line == previous);
        return line;
    }
}
