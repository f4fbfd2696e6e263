/*
 * Immutable record for one collected loot item shown for a player, including how long it stays
 * visible.
 */
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace Bootstrap;

internal sealed record LootHistoryEntry(
    string Player,
    Color PlayerColor,
    string Item,
    bool Targeted,
    string? Detail,
    byte LegendaryPotential = 0,
    string EventKey = "",
    long CollectedAt = 0,
    int VisibleMilliseconds = 4000);
