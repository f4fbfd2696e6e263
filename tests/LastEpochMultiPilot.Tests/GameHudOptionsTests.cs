/*
 * Checks that GameHudOptions.Normalize repairs loot box geometry and invalid settings in place,
 * and leaves an accepted tier filter as it is.
 */
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class GameHudOptionsTests
{
    public GameHudOptionsTests() => StringTable.Fill();

    [Fact]
    public void NormalizeClampsTheSizeBeforeThePosition()
    {
        // Width 0.5 with X 0.7 would pass 1, so X drops to 0.5; height 3 is clamped to 1 first,
        // which then forces Y from 0.4 to 0.
        var options = new GameHudOptions { LootWidth = 0.5, LootX = 0.7, LootHeight = 3, LootY = 0.4 };
        options.Normalize();
        Assert.Equal(0.5, options.LootX);
        Assert.Equal(1, options.LootHeight);
        Assert.Equal(0, options.LootY);
    }

    [Fact]
    public void NormalizeReplacesNonFiniteAndUnknownValuesWithDefaults()
    {
        // NaN, infinity, an unknown tier-filter text, an affix minimum of 9 and an unknown sound
        // id are each replaced with defaults: volume 0.65, opacity 0.55, minimum 4 and the full
        // list of catalog sound ids.
        var options = new GameHudOptions
        {
            LootSoundVolume = double.NaN, NonLpOpacity = double.PositiveInfinity, ExaltedTierFilter = "other",
            ExaltedMinimumAffixes = 9, LootLpSounds = new[] { "unknown" }
        };
        options.Normalize();
        Assert.Equal(0.65, options.LootSoundVolume);
        Assert.Equal(0.55, options.NonLpOpacity);
        Assert.Equal(LookupData.ak(), options.ExaltedTierFilter);
        Assert.Equal(4, options.ExaltedMinimumAffixes);
        Assert.Equal(Bootstrap.LootSoundCatalog.GetChoiceIds(), options.LootLpSounds);
    }

    [Fact]
    public void NormalizeKeepsAnAcceptedTierFilter()
    {
        var options = new GameHudOptions { ExaltedTierFilter = LookupData.al() };
        options.Normalize();
        Assert.Equal(LookupData.al(), options.ExaltedTierFilter);
    }
}
