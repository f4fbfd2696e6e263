/*
 * Tests loot features over a SharedMemoryBridge built on two unnamed 8192-byte memory-mapped
 * files: settings are written to SharedView, and replies such as pickups, readiness and catalog
 * pages are written by hand into AckView at fixed offsets and read back. It also covers the pickup
 * filter on GameHudOptions and the unique-item search.
 */
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Text.Json;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class LootTests
{
    public LootTests() => StringTable.Fill();

    private static SharedMemoryBridge Bridge() => new(MemoryMappedFile.CreateNew(null, 8192), MemoryMappedFile.CreateNew(null, 8192));

    /// <summary>
    /// Writes a pickup as the game would, and counts it as written.
    /// </summary>
    private static void WritePickup(SharedMemoryBridge bridge, int number, LootPickupKind kind, string item)
    {
        // Pickups sit in an 8-record ring of 192-byte records from offset 1048, so pickup 9 lands
        // at 1048 + 1 * 192 = 1240 and overwrites pickup 1.
        var at = 1048 + number % 8 * 192;
        // Record layout: a 64-bit timestamp (1000 + number), the kind at 8, legendary potential at
        // 9, the targeted flag at 10, a byte at 12 that is read as the middle of three exalted
        // affix counts, and the UTF-16 name padded to 40 characters at 16.
        bridge.AckView.Write(at, (ulong)(1000 + number));
        bridge.AckView.Write(at + 8, (byte)kind);
        bridge.AckView.Write(at + 9, (byte)3);
        bridge.AckView.Write(at + 10, (byte)1);
        bridge.AckView.Write(at + 12, (byte)2);
        var name = Encoding.Unicode.GetBytes(item.PadRight(40, '\0'));
        bridge.AckView.WriteArray(at + 16, name, 0, name.Length);
        // Offset 1040 is the count of pickups written so far; it is written last, after the
        // record.
        bridge.AckView.Write(1040, (uint)number + 1);
    }

    [Fact]
    public void AutomaticLootBacksOffAndResumesEveryClientWithAChannel()
    {
        var bridge = Bridge();
        var slots = new[] { new ClientSlot(1), new ClientSlot(2) { Channel = new SharedStateClient(bridge, 2, 1234) } };
        var loot = new AutomaticLoot(() => slots);
        // Retreat sets the word at 1048 for slot 2; slot 1 has no Channel and is passed over
        // without error. Resume clears it and stores its argument at 1052.
        loot.Retreat();
        Assert.Equal(1u, bridge.SharedView.ReadUInt32(1048));
        loot.Resume(-1);
        Assert.Equal(0u, bridge.SharedView.ReadUInt32(1048));
        Assert.Equal(-1, bridge.SharedView.ReadInt32(1052));
    }

    [Fact]
    public void SettingsReachTheClient()
    {
        var bridge = Bridge();
        var options = new AutoLootOptions
        {
            Mode = AutoLootMode.Off, SelectedTypes = new() { LootCategory.Gold, LootCategory.Uniques }, MaximumDistance = 30,
            MinimumGold = 50, FinishCombat = false, ReturnAfterLoot = true, UniqueTargets = new() { new(7, "a", 2), new(300, "b", 4) }
        };
        var loot = new ChannelLoot(bridge);
        // Expected layout: 1024 highlight, 1028 mode, 1032 category mask, 1036 distance as a
        // float, 1040 minimum gold, 1044 switch bits, 1064 target count, then records of a 2-byte
        // id and a 1-byte minimum LP.
        loot.WriteSettings(options, highlight: true);
        loot.WriteConcealment(true);
        var view = bridge.SharedView;
        Assert.Equal(1u, view.ReadUInt32(1024));
        Assert.Equal((uint)AutoLootMode.Off, view.ReadUInt32(1028));
        // One bit per selected category; Gold supplies the 1.
        Assert.Equal(1u | 1u << (int)LootCategory.Uniques, view.ReadUInt32(1032));
        Assert.Equal(30f, view.ReadSingle(1036));
        Assert.Equal(50, view.ReadInt32(1040));
        // FinishCombat off, ReturnAfterLoot on and concealment on together give the bits 4 | 16.
        Assert.Equal(4u | 16u, view.ReadUInt32(1044));
        Assert.Equal(2u, view.ReadUInt32(1064));
        Assert.Equal((ushort)300, view.ReadUInt16(1072));
        Assert.Equal((byte)4, view.ReadByte(1074));
    }

    [Fact]
    public void TargetsSurviveThePreferencesFile()
    {
        var options = new AutoLootOptions { UniqueTargets = new() { new(300, "b", 3) } };
        // A round trip through System.Text.Json keeps each target's id, name and minimum LP.
        var target = Assert.Single(JsonSerializer.Deserialize<AutoLootOptions>(JsonSerializer.Serialize(options))!.UniqueTargets);
        Assert.Equal((300, "b", 3), ((int)target.Id, target.Name, target.MinimumLp));
    }

    [Fact]
    public void CollectTakesOnlyNewPickupsAndLosesThoseTheRingOverwrote()
    {
        var bridge = Bridge();
        var loot = new ChannelLoot(bridge);
        for (var number = 0; number < 10; number++)
            WritePickup(bridge, number, LootPickupKind.Exalted, "item" + number);
        // Ten pickups went through an 8-record ring, so 0 and 1 are lost and Collect returns 2 to
        // 9 in order.
        var fresh = loot.Collect();
        Assert.Equal(Enumerable.Range(2, 8), fresh.Select(pickup => (int)pickup.Number));
        var last = fresh[^1];
        // The timestamp 1009 is 1000 + 9, and the flag byte 1 reads as Targeted true.
        Assert.Equal((1009L, LootPickupKind.Exalted, (byte)3, true, "item9", ""), (last.CollectedAt, last.Kind, last.LegendaryPotential, last.Targeted, last.Item, last.Detail));
        Assert.Equal(new byte[] { 0, 2, 0 }, last.ExaltedAffixes);
        WritePickup(bridge, 10, LootPickupKind.Unique, "new");
        // A second Collect returns only pickup 10, so the reader remembers the count it last saw.
        Assert.Equal("new", Assert.Single(loot.Collect()).Item);
        // Recent holds 9: the 8 from the first call and the 1 from the second.
        Assert.Equal(9, loot.Recent.Count);
    }

    [Theory]
    [InlineData(1u, 0, true)]
    [InlineData(1u, 5000, false)]
    [InlineData(0u, 0, false)]
    public void ReadyNeedsAFreshReport(uint ready, long age, bool expected)
    {
        var bridge = Bridge();
        // Ready needs the flag at 1024 set and the report time at 1032 recent enough against the
        // given now: an age of 0 passes, 5000 fails.
        bridge.AckView.Write(1024, ready);
        bridge.AckView.Write(1032, 10_000UL);
        Assert.Equal(expected, new ChannelLoot(bridge).Ready(10_000 + age));
    }

    [Fact]
    public void CatalogPageIsReadWithItsTotal()
    {
        var bridge = Bridge();
        // 2584 holds the catalog total and 2588 the number of entries on the page; entries are 64
        // bytes each from 2592, a 2-byte id then a UTF-16 name, so entry 1 starts at 2656.
        bridge.AckView.Write(2584, 40u);
        bridge.AckView.Write(2588, 2u);
        bridge.AckView.Write(2592 + 64, (ushort)12);
        var name = Encoding.Unicode.GetBytes("Unique");
        bridge.AckView.WriteArray(2592 + 64 + 2, name, 0, name.Length);
        var page = new ChannelLoot(bridge).ReadCatalogPage(out var total);
        Assert.Equal(40, total);
        Assert.Equal(2, page.Count);
        Assert.Equal(new UniqueCatalogEntry(12, "Unique"), page[1]);
    }

    [Theory]
    [InlineData(true, (byte)LootPickupKind.Unique, false, false)]
    [InlineData(true, (byte)LootPickupKind.Unique, true, true)]
    [InlineData(false, (byte)LootPickupKind.Item, false, true)]
    [InlineData(false, (byte)LootPickupKind.HealthPotion, false, false)]
    public void HistoryKeepsTargetedOnlyAndLeavesHealthPotionsOut(bool targetedOnly, byte kind, bool targeted, bool kept)
    {
        var options = new GameHudOptions { TargetedOnly = targetedOnly };
        Assert.Equal(kept, options.Keeps(new LootPickup(0, 0, (LootPickupKind)kind, 0, targeted, new byte[3], "", "")));
    }

    [Theory]
    [InlineData(true, 1, 2, true)]
    [InlineData(true, 1, 3, false)]
    [InlineData(false, 0, 1, false)]
    public void ExaltedAlertsNeedEnoughAffixesAtTheChosenTier(bool details, int tier, int minimum, bool kept)
    {
        // The affix counts are { 3, 2, 0 }: at tier filter 1 a minimum of 2 passes and 3 fails,
        // and with ExaltedDetails off the pickup is dropped.
        var options = new GameHudOptions
        {
            ExaltedDetails = details, ExaltedTierFilter = GameHudOptions.TierFilters[tier], ExaltedMinimumAffixes = minimum
        };
        Assert.Equal(kept, options.Keeps(new LootPickup(0, 0, LootPickupKind.Exalted, 0, false, new byte[] { 3, 2, 0 }, "", "")));
    }

    [Fact]
    public void UniqueSearchListsTargetsWhenBlankAndMatchesByNameOtherwise()
    {
        var target = new UniqueTargetRow(2, "Bastion", 1);
        var catalog = new[] { new UniqueCatalogEntry(1, "Orian's Eye"), new UniqueCatalogEntry(2, "Bastion"), new UniqueCatalogEntry(3, "Ashen Band") };
        // Blank text lists only the current targets; otherwise names match by substring regardless
        // of case, so "AS" gives Ashen Band's catalog entry and the Bastion target row in place of
        // its own entry.
        Assert.Equal(new object[] { target }, UniqueCatalogEntry.Search(catalog, " ", new[] { target }));
        Assert.Equal(new object[] { catalog[2], target }, UniqueCatalogEntry.Search(catalog, "AS", new[] { target }));
    }
}
