using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LastEpochMultiPilot.Core;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private BossMonitorWindow? bossMonitor;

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
    /// Offers one entry per client and keeps the chosen character while it still exists.
    /// </summary>
    private void RefreshCombatCharacters()
    {
        var number = Math.Min(CombatNumber, Slots.Count);
        CombatCharacter.ItemsSource = Slots.Select(slot => slot.Number).ToArray();
        CombatCharacter.SelectedItem = number;
    }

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
        session?.SavePreferences();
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
    /// The binding has already written the skill into the character's options; only saving is
    /// left.
    /// </summary>
    private void CombatSkill_Updated(object? sender, DataTransferEventArgs e)
    {
        if (!ready) return;
        session?.SavePreferences();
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
        session?.SavePreferences();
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
        session?.SavePreferences();
    }

    private void FlaskRow_Updated(object? sender, DataTransferEventArgs e)
    {
        if (!ready) return;
        session?.SavePreferences();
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
        session?.SavePreferences();
    }

    /// <summary>
    /// Opens the boss monitor once; while it is open, another click does nothing.
    /// </summary>
    private Task StartBossMonitor()
    {
        if (bossMonitor is null)
        {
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
}
