/*
 * Tests label text cleaning, glow preset clamping and the two fade curves of player labels, each a
 * pure function checked against fixed numbers.
 */
using Bootstrap;
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class PlayerLabelsTests
{
    public PlayerLabelsTests() => StringTable.Fill();

    [Fact]
    public void BuildSafeLabelDropsUnsafeCharactersAndCapsTheLength()
    {
        // Angle brackets, the newline and outer spaces are removed, leaving "Bob"; the
        // 40-character text is capped at 24, and the 90-character one at 63.
        Assert.Equal("Bob", PlayerLabels.BuildSafeLabel(1, false, null, " <B\no>b> "));
        Assert.Equal(new string('x', 24), PlayerLabels.BuildSafeLabel(1, true, new string('x', 40), null));
        Assert.Equal(63, PlayerLabels.BuildSafeLabel(1, false, null, new string('y', 90)).Length);
    }

    [Fact]
    public void BuildSafeLabelFallsBackToThePrefixAndNumber()
    {
        // "<>" cleans to nothing, so the label falls back to the string-table prefix followed by
        // the slot number 3.
        Assert.Equal(LookupData.CachedString283() + 3, PlayerLabels.BuildSafeLabel(3, true, "<>", "ignored"));
    }

    [Fact]
    public void GetGlowPresetClampsOutOfRangeValues()
    {
        // Presets run from 0 to 4 with out-of-range values clamped to the nearest end, and preset
        // 4 glows wider than preset 1.
        Assert.Equal(PlayerLabels.GetGlowPreset(0), PlayerLabels.GetGlowPreset(-5));
        Assert.Equal(PlayerLabels.GetGlowPreset(4), PlayerLabels.GetGlowPreset(9));
        Assert.True(PlayerLabels.GetGlowPreset(4).GlowRadius > PlayerLabels.GetGlowPreset(1).GlowRadius);
    }

    [Theory]
    [InlineData(-1, 0)]
    [InlineData(1000, 1)]
    [InlineData(1775, 0.5)]
    [InlineData(2000, 0)]
    public void ExpiryFadeHoldsThenFallsToZero(long elapsed, double expected)
    {
        Assert.Equal(expected, PlayerLabels.ExpiryFade(elapsed), 6);
    }

    [Theory]
    [InlineData(60, 4000, 0.5)]
    [InlineData(500, 4000, 1)]
    [InlineData(4000, 4000, 0)]
    [InlineData(15, 0, 0.125)]
    [InlineData(40, 100, 1)]
    [InlineData(1000, 4000, 0.98876953125)]
    public void SmoothFadeEntersHoldsAndFadesOverItsClampedVisibility(long elapsed, int visible, double expected)
    {
        Assert.Equal(expected, PlayerLabels.SmoothFade(elapsed, visible), 6);
    }
}
