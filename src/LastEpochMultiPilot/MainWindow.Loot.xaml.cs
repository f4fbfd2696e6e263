using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Resources;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace LastEpochMultiPilot;

public partial class MainWindow
{
    private LootHistoryWindow? lootHistoryHud;
    private FocusTagWindow? activePlayerTag;
    private int focusTagPlayer;
    private long focusTagAt;
    /// <summary>
    /// The tick before which the HUD is not polled again; zero polls on the next update.
    /// </summary>
    private long nextHudPoll;
    private bool editingLootHud;

    private void UpdateGameHud(long now)
    {
        throw new NotImplementedException();
    }

    private void RefreshLootHudRows()
    {
        // Without an open overlay there are no rows to refresh.
        if (lootHistoryHud is null) return;
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills the loot alert and automatic loot controls from the preferences. It runs before ready
    /// is set, so the change handlers raised here save nothing.
    /// </summary>
    private void InitializeLootAlertSettings()
    {
        var hud = preferences.GameHud;
        SetRange(NonLpBrightness, 0, 1);
        NonLpBrightness.Value = hud.NonLpOpacity;
        LootAnimationsEnabled.IsChecked = hud.LootAnimations;
        HealthPotionAlertsEnabled.IsChecked = hud.HealthPotionPickups;
        ExaltedAlertsEnabled.IsChecked = hud.ExaltedDetails;
        ExaltedCountSelector.ItemsSource = new[] { 1, 2, 3, 4 };
        ExaltedCountSelector.SelectedItem = hud.ExaltedMinimumAffixes;
        // The three filters GameHudOptions.Normalize accepts.
        ExaltedTierSelector.ItemsSource = new[] { LookupData.ak(), LookupData.aL(), LookupData.al() };
        ExaltedTierSelector.SelectedItem = hud.ExaltedTierFilter;
        var sounds = new[] { LpSound0, LpSound1, LpSound2, LpSound3, LpSound4 };
        for (var i = 0; i < sounds.Length; i++)
        {
            sounds[i].ItemsSource = LootSoundCatalog.Choices;
            sounds[i].DisplayMemberPath = nameof(LootSoundChoice.Name);
            sounds[i].SelectedValuePath = nameof(LootSoundChoice.Id);
            sounds[i].SelectedValue = LootSoundCatalog.ResolveSelection(i, hud.LootLpSounds);
        }

        var loot = preferences.AutoLoot;
        PickUpVisible.IsChecked = loot.PickUpVisible;
        HighlightLootEnabled.IsChecked = preferences.HighlightLoot;
        RunAllVisible.IsChecked = loot.Mode == AutoLootMode.AllVisible;
        RunSelected.IsChecked = loot.Mode == AutoLootMode.SelectedTypes;
        RunDisabled.IsChecked = loot.Mode == AutoLootMode.Off;
        // One box per loot category, each tagged with its category.
        foreach (var category in Enum.GetValues<LootCategory>())
        {
            var box = new CheckBox { Content = category.ToString(), Tag = category, IsChecked = loot.SelectedTypes.Contains(category) };
            WireToggle(box, AutoLoot_Changed);
            SelectedTypesPanel.Children.Add(box);
        }
        SetRange(MaximumLootDistance, 5, 60);
        MaximumLootDistance.Value = loot.MaximumDistance;
        MinimumGold.Text = loot.MinimumGold.ToString();
        FinishCombat.IsChecked = loot.FinishCombat;
        ReturnAfterLoot.IsChecked = loot.ReturnAfterLoot;
        IndependentLoot.IsChecked = loot.IndependentLoot;
    }

    private void AutoLoot_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        var loot = preferences.AutoLoot;
        loot.PickUpVisible = PickUpVisible.IsChecked == true;
        loot.Mode = RunAllVisible.IsChecked == true ? AutoLootMode.AllVisible
            : RunSelected.IsChecked == true ? AutoLootMode.SelectedTypes
            : AutoLootMode.Off;
        loot.SelectedTypes = SelectedTypesPanel.Children.OfType<CheckBox>()
            .Where(box => box.IsChecked == true)
            .Select(box => (LootCategory)box.Tag)
            .ToList();
        loot.FinishCombat = FinishCombat.IsChecked == true;
        loot.ReturnAfterLoot = ReturnAfterLoot.IsChecked == true;
        loot.IndependentLoot = IndependentLoot.IsChecked == true;
        // Automatic loot runs whenever a mode other than Off is chosen.
        preferences.AutomaticLoot = loot.Mode != AutoLootMode.Off;
        session?.SavePreferences();
    }

    private void HighlightLoot_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.HighlightLoot = HighlightLootEnabled.IsChecked == true;
        session?.SavePreferences();
    }

    private void NonLpBrightness_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // The label updates even before ready so the initial slider value is shown.
        NonLpBrightnessText.Text = $"{e.NewValue:0%}";
        if (!ready) return;
        preferences.GameHud.NonLpOpacity = Math.Clamp(e.NewValue, 0, 1);
        RefreshLootHudRows();
        session?.SavePreferences();
    }

    private void LootAlertOptions_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        var hud = preferences.GameHud;
        hud.LootAnimations = LootAnimationsEnabled.IsChecked == true;
        hud.HealthPotionPickups = HealthPotionAlertsEnabled.IsChecked == true;
        hud.ExaltedDetails = ExaltedAlertsEnabled.IsChecked == true;
        if (ExaltedCountSelector.SelectedItem is int affixes) hud.ExaltedMinimumAffixes = affixes;
        if (ExaltedTierSelector.SelectedItem is string tier) hud.ExaltedTierFilter = tier;
        RefreshLootHudRows();
        session?.SavePreferences();
    }

    private void PreviewLpSound_Click(object sender, RoutedEventArgs e)
    {
        // Each preview button shares its row with the sound selector it plays.
        if ((sender as FrameworkElement)?.Parent is Panel row
            && row.Children.OfType<ComboBox>().FirstOrDefault()?.SelectedValue is string sound)
            lootNotificationAudio.Preview(sound);
    }

    private void LpSound_Changed(object sender, SelectionChangedEventArgs e)
    {
        if (!ready) return;
        preferences.GameHud.LootLpSounds = LootSoundCatalog.ResolveSelections(
            new[] { LpSound0, LpSound1, LpSound2, LpSound3, LpSound4 }.Select(box => box.SelectedValue as string).ToArray());
        lootNotificationAudio.Configure(
            preferences.GameHud.LootHistory && preferences.GameHud.UniqueLootSounds,
            preferences.GameHud.LootSoundVolume,
            preferences.GameHud.LootLpSounds);
        session?.SavePreferences();
    }

    private void LootDistance_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        LootDistanceLabel.Text = $"{e.NewValue:0} m";
        if (!ready) return;
        preferences.AutoLoot.MaximumDistance = (float)e.NewValue;
        session?.SavePreferences();
    }

    private void MinimumGold_Changed(object sender, TextChangedEventArgs e)
    {
        if (!ready) return;
        // Text that is not a whole number keeps the stored amount.
        if (!int.TryParse(MinimumGold.Text, out var gold)) return;
        preferences.AutoLoot.MinimumGold = Math.Max(0, gold);
        session?.SavePreferences();
    }

    private void UniqueSearch_Changed(object sender, TextChangedEventArgs e)
    {
        if (!ready) return;
        throw new NotImplementedException();
    }
}
