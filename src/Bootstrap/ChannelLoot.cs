using LastEpochMultiPilot;
using LastEpochMultiPilot.Core;

namespace Bootstrap;

/// <summary>
/// The loot half of a client's channel. Flags are bit sets, ticks Environment.TickCount64 and
/// strings UTF-16 padded with NULs. The layout both sides read:
/// SharedView (the panel writes)
///   1024 uint   1 while the panel's loot history shows pickups, so the client hides its own
///   1028 uint   automatic loot mode (AutoLootMode: 0 AllVisible, 1 SelectedTypes, 2 Off)
///   1032 uint   selected types, bit n for LootCategory n
///   1036 float  farthest loot distance
///   1040 int    minimum gold
///   1044 uint   1 PickUpVisible, 2 FinishCombat, 4 ReturnAfterLoot, 8 IndependentLoot,
///               16 HighlightLoot
///   1048 uint   1 while automatic loot backs off before a focus move
///   1052 int    direction of the focus move to resume in (1 next, -1 previous, 0 none)
///   1056 ulong  tick of the last back-off or resume
///   1064 uint   targeted uniques (up to 245), then from 1068 one per 4 bytes: ushort unique id,
///               byte minimum legendary potential (0..4)
/// AckView (the game writes)
///   1024 uint   1 while the client's automatic loot can take a resume
///   1032 ulong  tick of that report
///   1040 uint   pickups written since the client started; pickup n sits in ring slot n % 8
///   1048 8 x 192 ring of pickups: +0 ulong tick of the pickup, +8 byte LootPickupKind,
///               +9 byte legendary potential, +10 byte 1 when targeted, +11..13 for an exalted item
///               the number of its affixes that meet each of the three tier filters (in the order
///               GameHudOptions.TierFilters lists them), +16 item name (80 bytes), +96 detail (96)
///   2584 uint   uniques in the game's catalog
///   2588 uint   entries on the catalog page now shown (up to 23); the game moves to the next page
///               now and then, and the panel keeps every page it sees
///   2592 23 x 64 catalog page: ushort unique id, +2 name (62 bytes)
/// </summary>
public sealed class ChannelLoot
{
    const int RingSlots = 8, PickupBytes = 192, PageEntries = 23, EntryBytes = 64, MaxTargets = 245;
    /// <summary>
    /// The loot history shows at most 12 rows, of the pickups it keeps; more are held so the ones
    /// it leaves out do not push a kept one out early.
    /// </summary>
    const int Kept = 64;
    /// <summary>
    /// A ready report older than this counts as not ready.
    /// </summary>
    const long ReadyMilliseconds = 2000;

    readonly SharedMemoryBridge bridge;
    readonly List<LootPickup> recent = new();
    long taken;

    internal ChannelLoot(SharedMemoryBridge bridge) => this.bridge = bridge;

    /// <summary>
    /// The newest pickups collected so far, oldest first.
    /// </summary>
    public IReadOnlyList<LootPickup> Recent => recent;

    public void WriteConcealment(bool concealed) => bridge.SharedView.Write(1024, concealed ? 1u : 0u);

    public bool Ready(long tick) =>
        bridge.AckView.ReadUInt32(1024) != 0 && tick - (long)bridge.AckView.ReadUInt64(1032) < ReadyMilliseconds;

    /// <summary>
    /// Sends what automatic loot picks up and which uniques are targeted; targets past the 245
    /// the region holds are left out.
    /// </summary>
    public void WriteSettings(AutoLootOptions loot, bool highlight)
    {
        var view = bridge.SharedView;
        view.Write(1028, (uint)loot.Mode);
        view.Write(1032, loot.SelectedTypes.Aggregate(0u, (mask, type) => mask | 1u << (int)type));
        view.Write(1036, loot.MaximumDistance);
        view.Write(1040, loot.MinimumGold);
        view.Write(1044, SharedStateClient.Flags(loot.PickUpVisible, loot.FinishCombat, loot.ReturnAfterLoot, loot.IndependentLoot, highlight));
        var targets = loot.UniqueTargets.Take(MaxTargets).ToArray();
        for (var i = 0; i < targets.Length; i++)
        {
            view.Write(1068 + i * 4, targets[i].Id);
            view.Write(1068 + i * 4 + 2, (byte)targets[i].MinimumLp);
        }
        view.Write(1064, (uint)targets.Length);
    }

    public void WriteRetreat(bool retreating, int direction)
    {
        var view = bridge.SharedView;
        view.Write(1048, retreating ? 1u : 0u);
        view.Write(1052, direction);
        view.Write(1056, (ulong)Environment.TickCount64);
    }

    /// <summary>
    /// Takes the pickups written since the last call into Recent and returns them, oldest first.
    /// When more arrived than the ring holds, the older ones are lost.
    /// </summary>
    public IReadOnlyList<LootPickup> Collect()
    {
        long written = bridge.AckView.ReadUInt32(1040);
        var fresh = new List<LootPickup>();
        for (var number = Math.Max(taken, written - RingSlots); number < written; number++)
            fresh.Add(ReadPickup(number));
        taken = written;
        recent.AddRange(fresh);
        if (recent.Count > Kept)
            recent.RemoveRange(0, recent.Count - Kept);
        return fresh;
    }

    LootPickup ReadPickup(long number)
    {
        var view = bridge.AckView;
        var at = 1048 + (int)(number % RingSlots) * PickupBytes;
        return new LootPickup(number, (long)view.ReadUInt64(at), (LootPickupKind)view.ReadByte(at + 8), view.ReadByte(at + 9),
            view.ReadByte(at + 10) != 0, new[] { view.ReadByte(at + 11), view.ReadByte(at + 12), view.ReadByte(at + 13) },
            bridge.ReadString(at + 16, 80), bridge.ReadString(at + 96, 96));
    }

    /// <summary>
    /// The catalog page the game shows now, and the number of uniques in its whole catalog.
    /// </summary>
    public IReadOnlyList<UniqueCatalogEntry> ReadCatalogPage(out int total)
    {
        var view = bridge.AckView;
        total = (int)view.ReadUInt32(2584);
        return Enumerable.Range(0, (int)Math.Min(view.ReadUInt32(2588), PageEntries))
            .Select(entry => 2592 + entry * EntryBytes)
            .Select(at => new UniqueCatalogEntry(view.ReadUInt16(at), bridge.ReadString(at + 2, EntryBytes - 2)))
            .ToArray();
    }
}

public enum LootPickupKind : byte
{
    Item,
    Unique,
    HealthPotion,
    Exalted,
}

/// <summary>
/// One pickup a client reported. Number counts the client's pickups from 0; ExaltedAffixes holds,
/// per tier filter, how many affixes of an exalted item meet it.
/// </summary>
public sealed record LootPickup(long Number, long CollectedAt, LootPickupKind Kind, byte LegendaryPotential, bool Targeted,
    byte[] ExaltedAffixes, string Item, string Detail);
