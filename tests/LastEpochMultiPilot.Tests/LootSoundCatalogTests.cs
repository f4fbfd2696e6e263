/*
 * Tests how loot sound ids map to catalog positions and how saved per-slot choices resolve to
 * exactly five ids, falling back to each slot's default choice.
 */
using Bootstrap;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class LootSoundCatalogTests
{
    public LootSoundCatalogTests() => StringTable.Fill();

    [Fact]
    public void GetIndexFindsAKnownIdAndMapsNullOrUnknownToZero()
    {
        // Null and unknown ids both give index 0, the first choice.
        Assert.Equal(3, LootSoundCatalog.GetIndex(LootSoundCatalog.Choices[3].Id));
        Assert.Equal(0, LootSoundCatalog.GetIndex(null));
        Assert.Equal(0, LootSoundCatalog.GetIndex("unknown"));
    }

    [Fact]
    public void ResolveSelectionClampsTheSlotAndFallsBackToTheSlotsOwnChoice()
    {
        var chosen = LootSoundCatalog.Choices[8].Id;
        // Slot 7 is clamped to 4, the last slot, which holds the chosen id; an unknown id in slot
        // 2 gives Choices[2], and a negative slot with no list gives Choices[0].
        Assert.Equal(chosen, LootSoundCatalog.ResolveSelection(7, new string?[] { null, null, null, null, chosen }));
        Assert.Equal(LootSoundCatalog.Choices[2].Id, LootSoundCatalog.ResolveSelection(2, new[] { "a", "b", "unknown" }));
        Assert.Equal(LootSoundCatalog.Choices[0].Id, LootSoundCatalog.ResolveSelection(-1, null));
    }

    [Fact]
    public void ResolveSelectionsAlwaysGivesFiveSlots()
    {
        var chosen = LootSoundCatalog.Choices[9].Id;
        // The single given id fills slot 0, and slots 1 to 4 take the ids GetChoiceIds returns at
        // the same positions.
        var resolved = LootSoundCatalog.ResolveSelections(new[] { chosen });
        Assert.Equal(5, resolved.Length);
        Assert.Equal(chosen, resolved[0]);
        Assert.Equal(LootSoundCatalog.GetChoiceIds()[1..], resolved[1..]);
    }
}
