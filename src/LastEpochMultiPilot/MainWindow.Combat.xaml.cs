using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Orientation = System.Windows.Controls.Orientation;
using TextBox = System.Windows.Controls.TextBox;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private BossMonitorWindow? bossMonitor;
    /// <summary>
    /// Stamp of the boss state the monitor shows, so a poll redraws it only after the game wrote a
    /// new one.
    /// </summary>
    private ulong bossStamp;
    private static readonly ManaUnit[] ManaUnits = { new("%", true), new("points", false) };

    /// <summary>
    /// The character whose combat settings the section shows; slot 1 until one is chosen.
    /// </summary>
    private int CombatNumber => CombatCharacter.SelectedItem as int? ?? 1;

    /// <summary>
    /// Fills the combat, interaction and flask sections. Runs before ready is set, so the change
    /// handlers only update their labels.
    /// </summary>
    private void InitializeAssist()
    {
        SetRange(CombatRadius, 1, 40);
        SetRange(InteractionDistance, 1, 40);
        SetRange(FlaskHealth, 0, 100);
        SetRange(MinimumFlasks, 0, 5);
        SetRange(PotionDistance, 1, 40);
        CombatSkills.ItemTemplate = CombatSkillTemplate();
        FlaskClientRows.ItemTemplate = FlaskRowTemplate();
        // The rear settings only matter while the character prefers to attack from behind.
        RearSettings.SetBinding(VisibilityProperty, new Binding(nameof(CheckBox.IsChecked)) { Source = PreferBehindEnabled, Converter = new BooleanToVisibilityConverter() });
        RefreshCombatCharacters();
        var interactions = preferences.Interactions;
        InteractionsEnabled.IsChecked = interactions.Enabled;
        RunInteractions.IsChecked = interactions.Run;
        InteractionDistance.Value = interactions.Distance;
        InteractionsAfterCombat.IsChecked = interactions.AfterCombat;
        ChestInteractions.IsChecked = interactions.Chests;
        NpcInteractions.IsChecked = interactions.Npcs;
        QuestInteractions.IsChecked = interactions.Quests;
        ShrineInteractions.IsChecked = interactions.Shrines;
        NemesisInteractions.IsChecked = interactions.Nemesis;
        var flasks = preferences.Flasks;
        AutoFlaskEnabled.IsChecked = flasks.AutoUse;
        SeekPotionsEnabled.IsChecked = flasks.SeekPotions;
        DodgeForPotions.IsChecked = flasks.DodgeToPotions;
        FlaskHealth.Value = flasks.HealthBelow;
        MinimumFlasks.Value = flasks.MinimumFlasks;
        PotionDistance.Value = flasks.MaximumDistance;
    }

    /// <summary>
    /// Offers one entry per client, in the character selector and in the flask rows, and keeps
    /// the chosen character while it still exists.
    /// </summary>
    private void RefreshCombatCharacters()
    {
        var number = Math.Min(CombatNumber, Slots.Count);
        CombatCharacter.ItemsSource = Slots.Select(slot => slot.Number).ToArray();
        CombatCharacter.SelectedItem = number;
        RefreshFlaskRows();
    }

    /// <summary>
    /// New rows, because the options do not notify: after ApplyFlasksAll_Click the switches show
    /// the copied values.
    /// </summary>
    private void RefreshFlaskRows() =>
        FlaskClientRows.ItemsSource = Slots.Select(slot => new FlaskRow(slot.Number, preferences.FlasksFor(slot.Number))).ToArray();

    /// <summary>
    /// Saves, then sends every client its settings.
    /// </summary>
    private void SaveAssist()
    {
        session?.SavePreferences();
        foreach (var slot in Slots)
            WriteAssist(slot);
    }

    /// <summary>
    /// A client gets its own combat and flask settings and the shared interactions. One without a
    /// channel yet gets them from AttachClient when its channel opens.
    /// </summary>
    private void WriteAssist(ClientSlot slot) =>
        slot.Channel?.WriteAssist(preferences.CombatFor(slot.Number), preferences.Interactions, preferences.FlasksFor(slot.Number));

    /// <summary>
    /// Shows the chosen character's settings. ready is cleared meanwhile, so filling the controls
    /// saves nothing.
    /// </summary>
    private void CombatCharacter_Changed(object sender, SelectionChangedEventArgs e)
    {
        var wasReady = ready;
        ready = false;
        var combat = preferences.CombatFor(CombatNumber);
        CombatEnabled.IsChecked = combat.Enabled;
        PreferBehindEnabled.IsChecked = combat.PreferBehind;
        AvoidDangerEnabled.IsChecked = combat.AvoidDanger;
        CombatRadius.Value = combat.Radius;
        CombatSkills.ItemsSource = combat.Skills;
        RearSettings.Children.Clear();
        foreach (var skill in combat.Skills)
        {
            // The binding raises SourceUpdated, which bubbles to RearSettings.
            var fromBehind = new CheckBox { Content = skill.Slot, DataContext = skill };
            fromBehind.SetBinding(ToggleButton.IsCheckedProperty, Field(nameof(CombatSkill.FromBehind)));
            RearSettings.Children.Add(fromBehind);
        }
        ready = wasReady;
    }

    /// <summary>
    /// Stores the combat switches of the chosen character and the shared interaction settings.
    /// </summary>
    private void Assist_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        var combat = preferences.CombatFor(CombatNumber);
        combat.Enabled = CombatEnabled.IsChecked == true;
        combat.PreferBehind = PreferBehindEnabled.IsChecked == true;
        combat.AvoidDanger = AvoidDangerEnabled.IsChecked == true;
        combat.Radius = (float)CombatRadius.Value;
        var interactions = preferences.Interactions;
        interactions.Enabled = InteractionsEnabled.IsChecked == true;
        interactions.Run = RunInteractions.IsChecked == true;
        interactions.Distance = (float)InteractionDistance.Value;
        interactions.AfterCombat = InteractionsAfterCombat.IsChecked == true;
        interactions.Chests = ChestInteractions.IsChecked == true;
        interactions.Npcs = NpcInteractions.IsChecked == true;
        interactions.Quests = QuestInteractions.IsChecked == true;
        interactions.Shrines = ShrineInteractions.IsChecked == true;
        interactions.Nemesis = NemesisInteractions.IsChecked == true;
        SaveAssist();
    }

    /// <summary>
    /// The labels follow the sliders even before ready, so the first values are shown.
    /// </summary>
    private void AssistSlider_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        CombatRadiusLabel.Text = $"{CombatRadius.Value:0} m";
        InteractionDistanceLabel.Text = $"{InteractionDistance.Value:0} m";
        Assist_Changed(sender, e);
    }

    /// <summary>
    /// The binding has already written the skill into the character's options; only saving and
    /// sending are left.
    /// </summary>
    private void CombatSkill_Updated(object? sender, DataTransferEventArgs e)
    {
        if (!ready) return;
        SaveAssist();
    }

    /// <summary>
    /// Also wired to the status lines switch, which is stored here with the shared flask switches.
    /// </summary>
    private void Flasks_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.StatusLines = StatusLinesEnabled.IsChecked == true;
        preferences.Flasks.AutoUse = AutoFlaskEnabled.IsChecked == true;
        preferences.Flasks.SeekPotions = SeekPotionsEnabled.IsChecked == true;
        preferences.Flasks.DodgeToPotions = DodgeForPotions.IsChecked == true;
        SaveAssist();
    }

    /// <summary>
    /// Copies the shared switches to every client's own flask options.
    /// </summary>
    private void ApplyFlasksAll_Click(object sender, RoutedEventArgs e)
    {
        foreach (var slot in Slots)
        {
            var flasks = preferences.FlasksFor(slot.Number);
            flasks.AutoUse = preferences.Flasks.AutoUse;
            flasks.SeekPotions = preferences.Flasks.SeekPotions;
            flasks.DodgeToPotions = preferences.Flasks.DodgeToPotions;
        }
        RefreshFlaskRows();
        SaveAssist();
    }

    private void FlaskRow_Updated(object? sender, DataTransferEventArgs e)
    {
        if (!ready) return;
        SaveAssist();
    }

    private void FlaskSlider_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        FlaskHealthLabel.Text = $"{FlaskHealth.Value:0}%";
        MinimumFlasksLabel.Text = $"{MinimumFlasks.Value:0}";
        PotionDistanceLabel.Text = $"{PotionDistance.Value:0} m";
        if (!ready) return;
        preferences.Flasks.HealthBelow = (int)FlaskHealth.Value;
        preferences.Flasks.MinimumFlasks = (int)MinimumFlasks.Value;
        preferences.Flasks.MaximumDistance = (float)PotionDistance.Value;
        SaveAssist();
    }

    /// <summary>
    /// Opens the boss monitor once; while it is open, another click does nothing. The next poll
    /// fills it.
    /// </summary>
    private Task StartBossMonitor()
    {
        if (bossMonitor is null)
        {
            bossStamp = 0;
            bossMonitor = new BossMonitorWindow();
            bossMonitor.Closed += (_, _) => bossMonitor = null;
            bossMonitor.Show();
        }
        return Task.CompletedTask;
    }

    private void StopBossMonitor()
    {
        bossMonitor?.Close();
        bossMonitor = null;
    }

    /// <summary>
    /// Runs on the channel poll. The first client whose game is attached feeds the monitor; the
    /// hazard line of the phase in progress is marked, so the window draws it in gold.
    /// </summary>
    private void UpdateBossMonitor(long now)
    {
        if (bossMonitor is null) return;
        var boss = Slots.FirstOrDefault(slot => slot.Channel?.Health.Attached(now) == true)?.Channel.ReadBoss();
        if (boss is null || boss.Stamp == bossStamp) return;
        bossStamp = boss.Stamp;
        bossMonitor.Update(boss.Current, boss.Meaning, boss.Phase, boss.History);
        bossMonitor.UpdateHazards(boss.Hazards.Select((line, index) => index == boss.CurrentHazard ? $"{line} · {AppText.CurrentPhase}" : line));
    }

    /// <summary>
    /// One row per skill bar slot: the slot, on or off, range, cooldown in milliseconds, minimum
    /// mana and its unit.
    /// </summary>
    private static DataTemplate CombatSkillTemplate()
    {
        var row = TemplateRow(typeof(TextBlock), TextBlock.TextProperty, nameof(CombatSkill.Slot));
        row.AppendChild(Element(typeof(CheckBox), ToggleButton.IsCheckedProperty, nameof(CombatSkill.Enabled)));
        row.AppendChild(Element(typeof(TextBox), TextBox.TextProperty, nameof(CombatSkill.Range)));
        row.AppendChild(Element(typeof(TextBox), TextBox.TextProperty, nameof(CombatSkill.CooldownMilliseconds)));
        row.AppendChild(Element(typeof(TextBox), TextBox.TextProperty, nameof(CombatSkill.MinimumMana)));
        var unit = Element(typeof(ComboBox), Selector.SelectedValueProperty, nameof(CombatSkill.ManaPercent));
        unit.SetValue(ItemsControl.ItemsSourceProperty, ManaUnits);
        unit.SetValue(ItemsControl.DisplayMemberPathProperty, nameof(ManaUnit.Label));
        unit.SetValue(Selector.SelectedValuePathProperty, nameof(ManaUnit.Percent));
        row.AppendChild(unit);
        return new DataTemplate { VisualTree = row };
    }

    /// <summary>
    /// One row per client: its key and its own three potion switches.
    /// </summary>
    private static DataTemplate FlaskRowTemplate()
    {
        var row = TemplateRow(typeof(TextBlock), TextBlock.TextProperty, nameof(FlaskRow.Key));
        foreach (var option in new[] { nameof(FlaskOptions.AutoUse), nameof(FlaskOptions.SeekPotions), nameof(FlaskOptions.DodgeToPotions) })
            row.AppendChild(Element(typeof(CheckBox), ToggleButton.IsCheckedProperty, $"{nameof(FlaskRow.Options)}.{option}"));
        return new DataTemplate { VisualTree = row };
    }

    private static FrameworkElementFactory TemplateRow(Type first, DependencyProperty property, string path)
    {
        var row = new FrameworkElementFactory(typeof(StackPanel));
        row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
        row.AppendChild(Element(first, property, path));
        return row;
    }

    private static FrameworkElementFactory Element(Type type, DependencyProperty property, string path)
    {
        var element = new FrameworkElementFactory(type);
        element.SetBinding(property, Field(path));
        return element;
    }

    /// <summary>
    /// The controls these bindings serve write back by default; NotifyOnSourceUpdated raises the
    /// SourceUpdated event that the handlers save on.
    /// </summary>
    private static Binding Field(string path) => new(path) { NotifyOnSourceUpdated = true };
}
