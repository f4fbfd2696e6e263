using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Panel = System.Windows.Controls.Panel;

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
    private const int HudPollMilliseconds = 50;
    /// <summary>
    /// The uniques the clients have shown of their catalog so far, by id, and the catalog's size.
    /// </summary>
    private readonly Dictionary<ushort, UniqueCatalogEntry> uniqueCatalog = new();
    private int uniqueCatalogTotal;

    /// <summary>
    /// The loot history sits over the last focused game, or over any open one before a focus
    /// change.
    /// </summary>
    private ClientSlot? HudSource() =>
        Slots.FirstOrDefault(slot => slot.Number == lastFocusedSlot && slot.GamePid > 0) ?? Slots.FirstOrDefault(slot => slot.GamePid > 0);

    /// <summary>
    /// Places the focus tag over the newly focused game while it fades, and the loot history over
    /// the focused game. Every poll also tells each client whether the history shows its pickups
    /// and sends the automatic loot settings, so a change and a newly opened channel both reach
    /// the client within one poll.
    /// </summary>
    private void UpdateGameHud(long now)
    {
        if (now < nextHudPoll) return;
        nextHudPoll = now + HudPollMilliseconds;
        var hud = preferences.GameHud;
        var tagSlot = Slots.FirstOrDefault(slot => slot.Number == focusTagPlayer && slot.GamePid > 0);
        var tagOpacity = hud.FocusTag && tagSlot is not null ? PlayerLabels.ExpiryFade(now - focusTagAt) : 0;
        var tagGame = tagSlot is null ? 0 : NativeWindows.FindWindowByProcess(tagSlot.GamePid, true);
        if (tagOpacity > 0 && GameHudWindow.TryGameArea(tagGame, out var tagArea))
        {
            // The game closing its window closes the owned HUD too, so a closed one is replaced.
            if (activePlayerTag is null || activePlayerTag.WasClosed) activePlayerTag = new FocusTagWindow();
            // Nameplates off keep the tag's own font and size, as they keep its colour Blue.
            activePlayerTag.Update(tagGame, tagArea, HudPlayerName(focusTagPlayer), HudPlayerColor(focusTagPlayer),
                preferences.Nameplates.Enabled ? preferences.Nameplates : new(), tagOpacity);
        }
        else activePlayerTag?.Conceal();

        var source = HudSource();
        var game = source is null ? 0 : NativeWindows.FindWindowByProcess(source.GamePid, true);
        var area = default(ScreenArea);
        var shown = hud.LootHistory && GameHudWindow.TryGameArea(game, out area);
        if (shown)
        {
            if (lootHistoryHud is null || lootHistoryHud.WasClosed)
                lootHistoryHud = new LootHistoryWindow(hud, () => session?.SavePreferences(), EndLootHudEdit);
            RefreshLootHudRows();
            lootHistoryHud.Update(game, area, 1, editingLootHud);
        }
        else lootHistoryHud?.Conceal();
        foreach (var channel in Slots.Select(slot => slot.Channel).OfType<SharedStateClient>())
        {
            channel.Loot.WriteConcealment(shown);
            channel.Loot.WriteSettings(preferences.AutoLoot, preferences.HighlightLoot);
        }
        CollectUniqueCatalog();
    }

    /// <summary>
    /// Takes the clients' new pickups, plays the sound of each new unique the history keeps, and
    /// shows the kept pickups newest first.
    /// </summary>
    private void RefreshLootHudRows()
    {
        // Without an open overlay there are no rows to refresh.
        if (lootHistoryHud is null) return;
        var hud = preferences.GameHud;
        var now = Environment.TickCount64;
        var rows = new List<LootHistoryEntry>();
        foreach (var slot in Slots.Where(slot => slot.Channel is not null))
        {
            var fresh = slot.Channel.Loot.Collect();
            foreach (var pickup in slot.Channel.Loot.Recent.Where(hud.Keeps))
            {
                var row = new LootHistoryEntry(HudPlayerName(slot.Number), HudPlayerColor(slot.Number), pickup.Item, pickup.Targeted,
                    pickup.Detail, pickup.LegendaryPotential, $"{slot.Number}:{pickup.Number}", pickup.CollectedAt);
                // A pickup that arrives already past its visible time stays silent.
                if (pickup.Kind == LootPickupKind.Unique && fresh.Contains(pickup) && now - row.CollectedAt < row.VisibleMilliseconds)
                    lootNotificationAudio.Play(pickup.LegendaryPotential);
                rows.Add(row);
            }
        }
        lootHistoryHud.SetRows(rows.OrderByDescending(row => row.CollectedAt).ToList());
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
        ExaltedTierSelector.ItemsSource = GameHudOptions.TierFilters;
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
        // One box per loot category, bound to its row; a row that changes saves the selected types.
        foreach (var category in Enum.GetValues<LootCategory>())
        {
            var row = new ChaseTypeRow(category.ToString(), category, loot.SelectedTypes.Contains(category));
            row.PropertyChanged += ChaseType_Changed;
            var box = new CheckBox { Content = row.Name, DataContext = row };
            box.SetBinding(ToggleButton.IsCheckedProperty, nameof(ChaseTypeRow.Selected));
            SelectedTypesPanel.Children.Add(box);
        }
        SetRange(MaximumLootDistance, 5, 60);
        MaximumLootDistance.Value = loot.MaximumDistance;
        MinimumGold.Text = loot.MinimumGold.ToString();
        FinishCombat.IsChecked = loot.FinishCombat;
        ReturnAfterLoot.IsChecked = loot.ReturnAfterLoot;
        IndependentLoot.IsChecked = loot.IndependentLoot;
        foreach (var target in loot.UniqueTargets)
            target.PropertyChanged += UniqueTarget_Changed;
        UniqueResults.Resources.Add(new DataTemplateKey(typeof(UniqueTargetRow)), UniqueTargetTemplate());
        UniqueResults.Resources.Add(new DataTemplateKey(typeof(UniqueCatalogEntry)), UniqueEntryTemplate());
        NoUniqueTargets.Text = "No targeted uniques yet.";
        RefreshUniqueResults();
    }

    private void AutoLoot_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        var loot = preferences.AutoLoot;
        loot.PickUpVisible = PickUpVisible.IsChecked == true;
        loot.Mode = RunAllVisible.IsChecked == true ? AutoLootMode.AllVisible
            : RunSelected.IsChecked == true ? AutoLootMode.SelectedTypes
            : AutoLootMode.Off;
        loot.FinishCombat = FinishCombat.IsChecked == true;
        loot.ReturnAfterLoot = ReturnAfterLoot.IsChecked == true;
        loot.IndependentLoot = IndependentLoot.IsChecked == true;
        session?.SavePreferences();
    }

    private void ChaseType_Changed(object? sender, PropertyChangedEventArgs e)
    {
        if (!ready) return;
        preferences.AutoLoot.SelectedTypes = SelectedTypesPanel.Children.OfType<CheckBox>()
            .Select(box => box.DataContext).OfType<ChaseTypeRow>()
            .Where(row => row.Selected)
            .Select(row => row.Category)
            .ToList();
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
        RefreshUniqueResults();
    }

    private void RefreshUniqueResults()
    {
        var targets = preferences.AutoLoot.UniqueTargets;
        UniqueResults.ItemsSource = UniqueCatalogEntry.Search(uniqueCatalog.Values, UniqueSearch.Text, targets);
        NoUniqueTargets.Visibility = targets.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        UniqueCatalogStatus.Text = uniqueCatalogTotal == 0
            ? "The unique catalog loads from a running game."
            : $"{uniqueCatalog.Count} of {uniqueCatalogTotal} uniques loaded.";
    }

    /// <summary>
    /// Keeps every catalog page the clients show; the results follow when the catalog grows.
    /// </summary>
    private void CollectUniqueCatalog()
    {
        var known = uniqueCatalog.Count;
        foreach (var channel in Slots.Select(slot => slot.Channel).OfType<SharedStateClient>())
        {
            var page = channel.Loot.ReadCatalogPage(out var total);
            foreach (var entry in page)
                uniqueCatalog[entry.Id] = entry;
            uniqueCatalogTotal = Math.Max(uniqueCatalogTotal, total);
        }
        if (uniqueCatalog.Count != known)
            RefreshUniqueResults();
    }

    private void AddUniqueTarget_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as Button)?.Tag is not UniqueCatalogEntry entry) return;
        var target = new UniqueTargetRow(entry.Id, entry.Name, 0);
        target.PropertyChanged += UniqueTarget_Changed;
        preferences.AutoLoot.UniqueTargets.Add(target);
        RefreshUniqueResults();
        session?.SavePreferences();
    }

    private void RemoveUniqueTarget_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as Button)?.Tag is not UniqueTargetRow target) return;
        preferences.AutoLoot.UniqueTargets.Remove(target);
        RefreshUniqueResults();
        session?.SavePreferences();
    }

    private void UniqueTarget_Changed(object? sender, PropertyChangedEventArgs e) => session?.SavePreferences();

    /// <summary>
    /// A target: its name, its minimum legendary potential and a button that drops it.
    /// </summary>
    private DataTemplate UniqueTargetTemplate()
    {
        var row = TemplateRow(typeof(TextBlock), TextBlock.TextProperty, nameof(UniqueTargetRow.Name));
        var lp = Element(typeof(ComboBox), Selector.SelectedItemProperty, nameof(UniqueTargetRow.MinimumLp));
        lp.SetValue(ItemsControl.ItemsSourceProperty, new[] { 0, 1, 2, 3, 4 });
        row.AppendChild(lp);
        row.AppendChild(CardButton(RemoveUniqueTarget_Click, null));
        return new DataTemplate { VisualTree = row };
    }

    /// <summary>
    /// A catalog entry not yet targeted: a button, named after it, that targets it.
    /// </summary>
    private DataTemplate UniqueEntryTemplate()
    {
        var add = CardButton(AddUniqueTarget_Click, null);
        add.SetBinding(ContentControl.ContentProperty, new Binding(nameof(UniqueCatalogEntry.Name)));
        return new DataTemplate { VisualTree = add };
    }
}
