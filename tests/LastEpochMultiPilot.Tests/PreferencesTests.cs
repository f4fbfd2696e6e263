/*
 * Tests the per-slot option copies of Preferences and the default upgrades that run only once.
 */
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class PreferencesTests
{
    public PreferencesTests() => StringTable.Fill();

    [Fact]
    public void FlasksForNeverGivesSlotOneTheSharedSwitchesAndCopiesTheSharedValuesOnEveryCall()
    {
        var preferences = new Preferences();
        preferences.Flasks.AutoUse = true;
        preferences.Flasks.SeekPotions = true;
        // Slot 1 gets AutoUse off even though the shared switch is on.
        Assert.False(preferences.FlasksFor(1).AutoUse);
        var second = preferences.FlasksFor(2);
        Assert.True(second.AutoUse);
        Assert.True(second.SeekPotions);
        second.AutoUse = false;
        second.HealthBelow = preferences.Flasks.HealthBelow + 1;
        // Slot 2 gets the same object back, but each call copies the shared values into it again:
        // the HealthBelow change is undone while the AutoUse change stays, so switches are not
        // copied again.
        Assert.Same(second, preferences.FlasksFor(2));
        Assert.False(second.AutoUse);
        Assert.Equal(preferences.Flasks.HealthBelow, second.HealthBelow);
    }

    [Fact]
    public void CombatForCopiesTheSharedOptionsAndStartsSlotOneOff()
    {
        var preferences = new Preferences();
        preferences.Combat.Enabled = true;
        // Unlike flasks, CombatFor gives a separate copy: turning slot 2 off leaves the shared
        // options on, and the next call still returns slot 2 off.
        Assert.False(preferences.CombatFor(1).Enabled);
        var second = preferences.CombatFor(2);
        Assert.True(second.Enabled);
        Assert.NotSame(preferences.Combat, second);
        second.Enabled = false;
        Assert.True(preferences.Combat.Enabled);
        Assert.False(preferences.CombatFor(2).Enabled);
    }

    [Fact]
    public void UpgradeActionDefaultsRenamesFillsEmptyKeysOnce()
    {
        // Only the entry with an empty key takes the default key, name and Shared, while the
        // user's own key stays; a second call leaves a later rename alone, so the upgrade runs
        // once.
        var preferences = new Preferences { ActionBindings = ActionBinding.Defaults() };
        var defaults = ActionBinding.Defaults();
        var empty = preferences.ActionBindings[0];
        var chosen = preferences.ActionBindings[1];
        empty.Name = "old";
        empty.Keyboard = "";
        empty.Shared = false;
        chosen.Keyboard = "user";
        preferences.UpgradeActionDefaults();
        Assert.Equal(defaults[0].Name, empty.Name);
        Assert.Equal(defaults[0].Keyboard, empty.Keyboard);
        Assert.True(empty.Shared);
        Assert.Equal("user", chosen.Keyboard);
        empty.Name = "renamed later";
        preferences.UpgradeActionDefaults();
        Assert.Equal("renamed later", empty.Name);
    }

    [Fact]
    public void UpgradeShortcutDefaultsReplacesOnlyTheEarlierDefaultOnce()
    {
        // Only the earlier default is replaced by the new one; a user's own value stays, and once
        // upgraded, setting the earlier value again is left alone.
        var preferences = new Preferences { WarpController = LookupData.@as() };
        preferences.UpgradeShortcutDefaults();
        Assert.Equal(LookupData.aS(), preferences.WarpController);
        var kept = new Preferences { WarpController = "mine" };
        kept.UpgradeShortcutDefaults();
        Assert.Equal("mine", kept.WarpController);
        kept.WarpController = LookupData.@as();
        kept.UpgradeShortcutDefaults();
        Assert.Equal(LookupData.@as(), kept.WarpController);
    }
}
