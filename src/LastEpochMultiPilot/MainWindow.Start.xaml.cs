using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Slider = System.Windows.Controls.Slider;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private SessionHost? session;
    private Preferences preferences;
    internal ObservableCollection<ClientSlot> Slots { get; } = new();
    /// <summary>
    /// False while controls are filled from preferences, so the change handlers do not save.
    /// </summary>
    private bool ready;
    /// <summary>
    /// A hidden preview panel: no hotkeys, no input hook, no license services.
    /// </summary>
    private bool preview;
    /// <summary>
    /// Set before a close the program makes itself (applying an update, the elevated copy taking
    /// over), which OnClosing lets pass unasked.
    /// </summary>
    private bool exiting;
    /// <summary>
    /// The notification area icon of a panel hidden on close; made at the first hide.
    /// </summary>
    private System.Windows.Forms.NotifyIcon? tray;
    private nint handle;
    private Task customerServices = Task.CompletedTask;
    private readonly CustomerUpdates customerUpdates = new();
    private readonly LootNotificationAudio lootNotificationAudio = new();
    private readonly AutomaticLoot automaticLoot;
    private readonly FocusCycling focusCycling;

    /// <summary>
    /// diagnostics opens the section that holds the diagnostics and boss inspector buttons;
    /// a standby slot (any value but 0) starts the panel minimized.
    /// </summary>
    public MainWindow(bool hiddenPanel, bool diagnostics, int standbySlot)
    {
        InitializeComponent();
        Title = AppText.ProductName;
        preview = hiddenPanel;
        preferences = SessionHost.LoadPreferences(SessionHost.DefaultDataRoot);
        // A hidden preview gets no session, so nothing it changes is saved over the user's
        // preferences.
        session = preview ? null : new SessionHost(preferences, SessionHost.DefaultDataRoot);
        focusCycling = new(() => preferences);
        automaticLoot = new(() => Slots);
        SyncSlots();
        InitializeViews();
        FillControls();
        InitializeNameplates();
        InitializeGameHud();
        InitializeFocusUi();
        InitializeAssist();
        InitializeChannels();
        RefreshSummaries();
        _ = Guard(RestartControllers);
        PreferencesSection.IsExpanded = diagnostics;
        if (standbySlot != 0)
            WindowState = WindowState.Minimized;
        // The hotkeys and the message hook need the window handle, which exists from
        // SourceInitialized on.
        SourceInitialized += (_, _) =>
        {
            handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(Message);
            RegisterKeys();
            // Without the input hooks the focus bindings do nothing, but the panel still opens.
            try
            {
                StartFocusInput();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                SetActivity(ex.Message);
            }
            customerServices = StartCustomerServicesAsync();
        };
        // The start check may close the window, which it can do once the window is loaded, not
        // while it is still being shown.
        Loaded += async (_, _) =>
        {
            if (preview) return;
            await Guard(PrepareStartAccess);
            // The check closes the panel when an elevated copy takes over; nothing else starts
            // then.
            if (!IsVisible) return;
            if (session is not null) await Guard(session.Initialize);
            // Running clients are adopted once the cached license is loaded, which opening their
            // channels needs.
            await Guard(() => customerServices);
            await Guard(StartClientsAsync);
        };
        Closed += OnClosedStopMonitor;
        Closed += (_, _) =>
        {
            focusLifetime.Cancel();
            customerTimer?.Stop();
            CloseGameHud();
            focusCycleInput?.Dispose();
            ShutdownChannels();
            session?.SavePreferences();
            tray?.Dispose();
            // With automatic updates on, a downloaded update installs however the panel closes; a
            // restart the panel asked for is then Velopack's, after the update, not OnExit's.
            if (preferences.AutomaticUpdates && customerUpdates.Ready)
            {
                customerUpdates.ApplyPendingUpdate(App.RestartRequested);
                App.RestartRequested = false;
            }
        };
        ready = true;
    }

    /// <summary>
    /// Sets the ranges the stored values need first, because a Slider clamps its Value to them.
    /// </summary>
    private void FillControls()
    {
        ClientCountSelector.SelectedItem = preferences.ClientCount;
        MainPhysical.IsChecked = preferences.PhysicalController;
        PhysicalSource.SelectedIndex = preferences.ControllerIndex;
        PrivacyEnabled.IsChecked = preferences.PrivacyMode;
        SetRange(NameplateSize, 50, 200);
        SetRange(DistanceSlider, 1, 10);
        DistanceSlider.Value = preferences.FollowDistance;
        AutoTransitions.IsChecked = preferences.AutoTransitions;
        CatchUpMobilityEnabled.IsChecked = preferences.CatchUpMobility;
        SetRange(CatchUpDistanceSlider, 5, 60);
        CatchUpDistanceSlider.Value = preferences.CatchUpDistance;
        WarpKeySelector.Content = preferences.WarpKeyboard;
        WarpControllerSelector.SelectedItem = preferences.WarpController;
        StatusLinesEnabled.IsChecked = preferences.StatusLines;
        LineStyleRows.ItemsSource = preferences.LineStyles;
        AutoRespawnEnabled.IsChecked = preferences.AutoRespawn;
        WarpAfterRespawnEnabled.IsChecked = preferences.WarpAfterRespawn;
        SetRange(LootSoundVolumeSlider, 0, 1);
        MirrorEnabled.IsChecked = preferences.MirrorClients;
        FocusEnabled.IsChecked = preferences.SmartFocus;
        ControllerFocusEnabled.IsChecked = preferences.ControllerSmartFocus;
        KeepActive.IsChecked = preferences.KeepActive;
        DeathFocusEnabled.IsChecked = preferences.FocusAliveOnDeath;
        HoverFocus.IsChecked = preferences.HoverFocus;
        SetRange(FpsSlider, 15, 240);
        FpsSlider.Value = preferences.TargetFps;
        SteamPathBox.Text = preferences.SteamPath;
        GamePathBox.Text = preferences.GamePath;
        StartWindowsEnabled.IsChecked = preferences.StartWithWindows;
        CloseBehavior.IsChecked = preferences.CloseBehavior == CloseAction.MinimizeToTray;
        CheckUpdates.IsChecked = preferences.CheckUpdatesAtLaunch;
        AutomaticUpdates.IsChecked = preferences.AutomaticUpdates;
        AccountTracking.IsChecked = preferences.AccountTracking;
    }

    /// <summary>
    /// The header's and sections' one-line summaries: the leader's input, the open sessions, the
    /// follow state and what privacy mode shows. The poll keeps them current.
    /// </summary>
    private void RefreshSummaries()
    {
        MainInputSummary.Text = preferences.PhysicalController ? $"Slot 1: controller {preferences.ControllerIndex + 1}" : "Slot 1: game input";
        var sessions = Slots.Count(slot => slot.Channel is not null);
        SessionCount.Text = $"{sessions} {AppText.Caption(sessions == 1 ? AppText.CaptionUnit.Session : AppText.CaptionUnit.Sessions)}";
        FollowSummary.Text = $"{AppText.Clients} {(following ? AppText.Synced : AppText.Ready)}";
        PrivacyStatus.Text = preferences.PrivacyMode ? "Overlays show the aliases." : "Overlays show the character names.";
    }

    private static void SetRange(Slider slider, double minimum, double maximum)
    {
        slider.Minimum = minimum;
        slider.Maximum = maximum;
    }

    /// <summary>
    /// Adds or removes slots at the end, so the running slots below the new count keep their
    /// state and ClientCards keeps the same collection.
    /// </summary>
    private void SyncSlots()
    {
        while (Slots.Count < preferences.ClientCount)
            Slots.Add(new ClientSlot(Slots.Count + 1));
        while (Slots.Count > preferences.ClientCount)
        {
            Slots[^1].Channel?.Dispose();
            Slots.RemoveAt(Slots.Count - 1);
        }
    }

    private void ClientCount_Changed(object sender, SelectionChangedEventArgs e)
    {
        if (!ready || ClientCountSelector.SelectedItem is not int count) return;
        preferences.ClientCount = count;
        SyncSlots();
        RefreshCombatCharacters();
        session?.SavePreferences();
    }

    /// <summary>
    /// Shows the welcome over the panel; its start button takes it away again.
    /// </summary>
    private void WelcomeOpen_Click(object sender, RoutedEventArgs e)
    {
        WelcomeHost.Content = GettingStartedWindow.Build(() => WelcomeHost.Content = null);
    }

    /// <summary>
    /// The assist preview shows combat, interactions and flasks for the second character, the
    /// first one that combat applies to by default.
    /// </summary>
    internal void ConfigureAssistPreview()
    {
        Width = 780;
        Height = 1100;
        SetupSection.IsExpanded = false;
        CombatSection.IsExpanded = true;
        InteractionsSection.IsExpanded = true;
        FlaskSection.IsExpanded = true;
        if (CombatCharacter.Items.Count > 1)
            CombatCharacter.SelectedIndex = 1;
    }

    internal void ConfigureAutoLootPreview()
    {
        Width = 780;
        Height = 1100;
        SetupSection.IsExpanded = false;
        AutoLootSection.IsExpanded = true;
        TargetedUniquesSection.IsExpanded = true;
    }
}
