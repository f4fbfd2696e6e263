using Resources;

namespace LastEpochMultiPilot.Tests;

/// <summary>
/// The string table's bytes are not part of the source, so tests fill every slot with a distinct
/// value of their own and compare with accessor calls, never with a guessed text.
/// </summary>
internal static class StringTable
{
    private static readonly object Gate = new();

    internal static void Fill()
    {
        lock (Gate)
        {
            if (LookupData.CachedStrings is { Length: > 522 } && LookupData.CachedStrings[0] == "entry0")
                return;
            LookupData.CachedStrings = Enumerable.Range(0, 523).Select(i => "entry" + i).ToArray();
        }
    }
}
