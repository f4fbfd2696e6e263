/*
 * Builds the main window's whole interface in code instead of markup. Each control the rest of the
 * window reads or updates is a field created when the window is constructed. InitializeComponent
 * registers a few names, attaches event handlers, and nests the controls into collapsible sections
 * and then one scrolling column. Buttons that only need a click handler are created as locals and
 * are reachable only through their panel. Because a WPF element can have just one parent, each
 * control is placed in exactly one panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ItemsControl = System.Windows.Controls.ItemsControl;
using Orientation = System.Windows.Controls.Orientation;
using Slider = System.Windows.Controls.Slider;
using RadioButton = System.Windows.Controls.RadioButton;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Controls.TextBox;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    /// <summary>
    /// These fields are initialized before any constructor body runs, so InitializeComponent can
    /// wire and place them. Which fields a section holds matches the Content assignment made for it
    /// below.
    /// </summary>
    internal AnimatedBrandLogo HeaderAnimatedLogo = new();
    internal TextBlock MainInputSummary = new();
    internal WrapPanel HeaderLinks = new();
    internal Button SupportLogsButton = new();
    internal WrapPanel LicenseHeader = new();
    internal TextBlock ActionError = new();
    internal TextBlock SessionStatus = new();
    internal TextBlock SessionCount = new();

    internal Expander SetupSection = new();
    internal ComboBox ClientCountSelector = new();
    internal CheckBox MainPhysical = new();
    internal ComboBox PhysicalSource = new();
    internal TextBlock PhysicalStatus = new();
    internal CheckBox PrivacyEnabled = new();
    internal TextBlock PrivacyStatus = new();
    internal CheckBox NameplateEnabled = new();
    internal Slider NameplateSize = new();
    internal TextBlock NameplateSizeLabel = new();
    internal ComboBox NameplateFont = new();
    internal CheckBox SeparateNameplateColors = new();
    internal ComboBox SharedNameplateColor = new();
    internal WrapPanel PlayerNameplateColors = new();
    internal ComboBox P1NameColor = new();
    internal ComboBox P2NameColor = new();
    internal ComboBox P3NameColor = new();
    internal ComboBox P4NameColor = new();
    internal TextBox P1Alias = new();
    internal TextBox P2Alias = new();
    internal TextBox P3Alias = new();
    internal TextBox P4Alias = new();
    internal ItemsControl ClientCards = new();

    internal Expander ArrangeFollowersSection = new();
    internal ComboBox FollowerDisplay = new();
    internal TextBox FollowerGap = new();
    internal Button ArrangeFollowersButton = new();
    internal TextBlock FollowerArrangeStatus = new();

    internal Expander FollowSection = new();
    internal TextBlock FollowSummary = new();
    internal Button FollowToggle = new();
    internal Slider DistanceSlider = new();
    internal TextBlock DistanceLabel = new();
    internal CheckBox AutoTransitions = new();
    internal CheckBox CatchUpMobilityEnabled = new();
    internal Slider CatchUpDistanceSlider = new();
    internal TextBlock CatchUpDistanceLabel = new();
    internal Button WarpKeySelector = new();
    internal ComboBox WarpControllerSelector = new();
    internal CheckBox StatusLinesEnabled = new();
    internal Expander LineSettingsSection = new();
    internal ItemsControl LineStyleRows = new();
    internal CheckBox AutoRespawnEnabled = new();
    internal CheckBox WarpAfterRespawnEnabled = new();

    internal Expander CombatSection = new();
    internal ComboBox CombatCharacter = new();
    internal CheckBox CombatEnabled = new();
    internal CheckBox PreferBehindEnabled = new();
    internal CheckBox AvoidDangerEnabled = new();
    internal WrapPanel RearSettings = new();
    internal ItemsControl CombatSkills = new();
    internal Slider CombatRadius = new();
    internal TextBlock CombatRadiusLabel = new();

    internal Expander InteractionsSection = new();
    internal CheckBox InteractionsEnabled = new();
    internal CheckBox RunInteractions = new();
    internal Slider InteractionDistance = new();
    internal TextBlock InteractionDistanceLabel = new();
    internal CheckBox InteractionsAfterCombat = new();
    internal CheckBox ChestInteractions = new();
    internal CheckBox NpcInteractions = new();
    internal CheckBox QuestInteractions = new();
    internal CheckBox ShrineInteractions = new();
    internal CheckBox NemesisInteractions = new();

    internal Expander FlaskSection = new();
    internal CheckBox AutoFlaskEnabled = new();
    internal CheckBox SeekPotionsEnabled = new();
    internal CheckBox DodgeForPotions = new();
    internal ItemsControl FlaskClientRows = new();
    internal Slider FlaskHealth = new();
    internal TextBlock FlaskHealthLabel = new();
    internal Slider MinimumFlasks = new();
    internal TextBlock MinimumFlasksLabel = new();
    internal Slider PotionDistance = new();
    internal TextBlock PotionDistanceLabel = new();

    internal Expander AutoLootSection = new();
    internal CheckBox PickUpVisible = new();
    internal CheckBox HighlightLootEnabled = new();
    internal CheckBox LootHistoryEnabled = new();
    internal CheckBox LootTargetedOnlyEnabled = new();
    internal Button EditLootOverlayButton = new();
    internal TextBlock GameHudEditHint = new();
    internal CheckBox UniqueLootSoundsEnabled = new();
    internal Slider LootSoundVolumeSlider = new();
    internal TextBlock GameHudVolumeLabel = new();
    internal Slider NonLpBrightness = new();
    internal TextBlock NonLpBrightnessText = new();
    internal CheckBox LootAnimationsEnabled = new();
    internal CheckBox HealthPotionAlertsEnabled = new();
    internal CheckBox ExaltedAlertsEnabled = new();
    internal ComboBox ExaltedCountSelector = new();
    internal ComboBox ExaltedTierSelector = new();
    internal ComboBox LpSound0 = new();
    internal ComboBox LpSound1 = new();
    internal ComboBox LpSound2 = new();
    internal ComboBox LpSound3 = new();
    internal ComboBox LpSound4 = new();
    internal RadioButton RunAllVisible = new();
    internal RadioButton RunSelected = new();
    internal RadioButton RunDisabled = new();
    internal StackPanel SelectedTypesPanel = new();
    internal Slider MaximumLootDistance = new();
    internal TextBlock LootDistanceLabel = new();
    internal TextBox MinimumGold = new();
    internal CheckBox FinishCombat = new();
    internal CheckBox ReturnAfterLoot = new();
    internal CheckBox IndependentLoot = new();

    internal Expander TargetedUniquesSection = new();
    internal TextBox UniqueSearch = new();
    internal ItemsControl UniqueResults = new();
    internal TextBlock UniqueCatalogStatus = new();
    internal TextBlock NoUniqueTargets = new();

    internal CheckBox MirrorEnabled = new();

    internal Expander FocusSection = new();
    internal CheckBox FocusEnabled = new();
    internal CheckBox ControllerFocusEnabled = new();
    internal CheckBox KeepActive = new();
    internal CheckBox DeathFocusEnabled = new();
    internal CheckBox HoverFocus = new();
    internal Button FocusNextKey = new();
    internal Button FocusPreviousKey = new();
    internal Button FocusHomeKey = new();
    internal CheckBox WrapFocusNext = new();
    internal CheckBox WrapFocusPrevious = new();
    internal CheckBox DirectControllerFocusEnabled = new();
    internal CheckBox FocusTagEnabled = new();
    internal Slider FpsSlider = new();
    internal TextBlock FpsLabel = new();

    internal Expander PreferencesSection = new();
    internal TextBox SteamPathBox = new();
    internal TextBox GamePathBox = new();
    internal Button BossInspectorButton = new();
    internal CheckBox StartWindowsEnabled = new();
    internal CheckBox CloseBehavior = new();
    internal CheckBox CheckUpdates = new();
    internal CheckBox AutomaticUpdates = new();
    internal CheckBox AccountTracking = new();
    internal Button updateAction = new();
    internal TextBlock Activity = new();
    internal ContentControl WelcomeHost = new();

    /// <summary>
    /// Setting a fresh NameScope first gives the RegisterName calls a scope to record into. Lookups
    /// such as FindName with these string names then return the matching fields.
    /// </summary>
    private void InitializeComponent()
    {
        NameScope.SetNameScope(this, new NameScope());
        RegisterName("GameHudFocusTag", FocusTagEnabled);
        RegisterName("GameHudLootHistory", LootHistoryEnabled);
        RegisterName("GameHudOnlyTargetedItems", LootTargetedOnlyEnabled);
        RegisterName("GameHudLootSounds", UniqueLootSoundsEnabled);
        RegisterName("GameHudVolume", LootSoundVolumeSlider);
        RegisterName("GameHudVolumeLabel", GameHudVolumeLabel);
        RegisterName("EditLootOverlay", EditLootOverlayButton);
        RegisterName("LootOverlayEditOnly", GameHudEditHint);
        var welcomeOpenButton = new Button();
        welcomeOpenButton.Click += WelcomeOpen_Click;
        SupportLogsButton.Click += ShareLogs_Click;
        var killAllAndSteamButton = new Button();
        killAllAndSteamButton.Click += KillAllAndSteam_Click;
        HeaderLinks.Children.Add(welcomeOpenButton);
        HeaderLinks.Children.Add(SupportLogsButton);
        HeaderLinks.Children.Add(killAllAndSteamButton);
        var setupTab = new Button();
        setupTab.Click += SetupTab_Click;
        var followTab = new Button();
        followTab.Click += FollowTab_Click;
        var controllersTab = new Button();
        controllersTab.Click += ControllersTab_Click;
        var preferencesTab = new Button();
        preferencesTab.Click += PreferencesTab_Click;
        var openSteamButton = new Button();
        openSteamButton.Click += Steam_Click;
        var launchAllButton = new Button();
        launchAllButton.Click += LaunchAll_Click;
        var arrangeButton = new Button();
        arrangeButton.Click += Arrange_Click;
        var forceKillButton = new Button();
        forceKillButton.Click += ForceKillClient_Click;

        ClientCountSelector.SelectionChanged += ClientCount_Changed;
        WireToggle(MainPhysical, Physical_Changed);
        PhysicalSource.SelectionChanged += OnPhysicalChanged;
        WireToggle(PrivacyEnabled, Privacy_Changed);
        WireToggle(NameplateEnabled, Nameplate_Changed);
        var resetNameplatesButton = new Button();
        resetNameplatesButton.Click += ResetNameplates_Click;
        NameplateSize.ValueChanged += NameplateSize_Changed;
        NameplateFont.SelectionChanged += Nameplate_Changed;
        WireToggle(SeparateNameplateColors, Nameplate_Changed);
        SharedNameplateColor.SelectionChanged += Nameplate_Changed;
        foreach (var colorSelector in new[] { P1NameColor, P2NameColor, P3NameColor, P4NameColor })
        {
            colorSelector.SelectionChanged += Nameplate_Changed;
            PlayerNameplateColors.Children.Add(colorSelector);
        }

        foreach (var alias in new[] { P1Alias, P2Alias, P3Alias, P4Alias })
        {
            alias.TextChanged += Nameplate_Changed;
        }

        SetupSection.Content = Stack(
            ClientCountSelector, MainPhysical, PhysicalSource, PhysicalStatus, PrivacyEnabled, PrivacyStatus,
            NameplateEnabled, resetNameplatesButton, NameplateSize, NameplateSizeLabel, NameplateFont,
            SeparateNameplateColors, SharedNameplateColor, PlayerNameplateColors,
            P1Alias, P2Alias, P3Alias, P4Alias);

        FollowerDisplay.DropDownOpened += FollowerDisplay_Opened;
        FollowerDisplay.SelectionChanged += FollowerDisplay_Changed;
        ArrangeFollowersButton.Click += ArrangeFollowers_Click;
        ArrangeFollowersSection.Content = Stack(FollowerDisplay, FollowerGap, ArrangeFollowersButton, FollowerArrangeStatus);

        FollowToggle.Click += ToggleFollow_Click;
        var stopFollowButton = new Button();
        stopFollowButton.Click += StopFollow_Click;
        DistanceSlider.ValueChanged += Distance_Changed;
        WireToggle(AutoTransitions, Transitions_Changed);
        WireToggle(CatchUpMobilityEnabled, CatchUpMobility_Changed);
        CatchUpDistanceSlider.ValueChanged += CatchUpDistance_Changed;
        WarpKeySelector.Click += WarpKey_Click;
        WarpKeySelector.PreviewKeyDown += WarpKey_PreviewKeyDown;
        WarpKeySelector.LostKeyboardFocus += WarpKey_LostKeyboardFocus;
        WarpControllerSelector.SelectionChanged += WarpController_Changed;
        WireToggle(StatusLinesEnabled, Flasks_Changed);
        LineSettingsSection.Content = LineStyleRows;
        WireToggle(AutoRespawnEnabled, Respawn_Changed);
        WireToggle(WarpAfterRespawnEnabled, WarpAfterRespawn_Changed);
        FollowSection.Content = Stack(
            FollowSummary, FollowToggle, stopFollowButton, DistanceSlider, DistanceLabel, AutoTransitions, CatchUpMobilityEnabled,
            CatchUpDistanceSlider, CatchUpDistanceLabel, WarpKeySelector, WarpControllerSelector, StatusLinesEnabled,
            LineSettingsSection, AutoRespawnEnabled, WarpAfterRespawnEnabled);

        CombatCharacter.SelectionChanged += CombatCharacter_Changed;
        WireToggle(CombatEnabled, Assist_Changed);
        WireToggle(PreferBehindEnabled, Assist_Changed);
        WireToggle(AvoidDangerEnabled, Assist_Changed);
        RearSettings.SourceUpdated += CombatSkill_Updated;
        CombatSkills.SourceUpdated += CombatSkill_Updated;
        CombatRadius.ValueChanged += AssistSlider_Changed;
        var combatSkillSettings = new ItemsControl();
        combatSkillSettings.SourceUpdated += CombatSkill_Updated;
        CombatSection.Content = Stack(
            CombatCharacter, CombatEnabled, PreferBehindEnabled, AvoidDangerEnabled, RearSettings, CombatSkills,
            CombatRadius, CombatRadiusLabel, combatSkillSettings);

        WireToggle(InteractionsEnabled, Assist_Changed);
        WireToggle(RunInteractions, Assist_Changed);
        InteractionDistance.ValueChanged += AssistSlider_Changed;
        WireToggle(InteractionsAfterCombat, Assist_Changed);
        WireToggle(ChestInteractions, Assist_Changed);
        WireToggle(NpcInteractions, Assist_Changed);
        WireToggle(QuestInteractions, Assist_Changed);
        WireToggle(ShrineInteractions, Assist_Changed);
        WireToggle(NemesisInteractions, Assist_Changed);
        InteractionsSection.Content = Stack(
            InteractionsEnabled, RunInteractions, InteractionDistance, InteractionDistanceLabel, InteractionsAfterCombat,
            ChestInteractions, NpcInteractions, QuestInteractions, ShrineInteractions, NemesisInteractions);

        WireToggle(AutoFlaskEnabled, Flasks_Changed);
        WireToggle(SeekPotionsEnabled, Flasks_Changed);
        WireToggle(DodgeForPotions, Flasks_Changed);
        var applyFlasksAllButton = new Button();
        applyFlasksAllButton.Click += ApplyFlasksAll_Click;
        FlaskClientRows.SourceUpdated += FlaskRow_Updated;
        FlaskHealth.ValueChanged += FlaskSlider_Changed;
        MinimumFlasks.ValueChanged += FlaskSlider_Changed;
        PotionDistance.ValueChanged += FlaskSlider_Changed;
        FlaskSection.Content = Stack(
            AutoFlaskEnabled, SeekPotionsEnabled, DodgeForPotions, applyFlasksAllButton, FlaskClientRows,
            FlaskHealth, FlaskHealthLabel, MinimumFlasks, MinimumFlasksLabel, PotionDistance, PotionDistanceLabel);

        WireToggle(PickUpVisible, AutoLoot_Changed);
        WireToggle(HighlightLootEnabled, HighlightLoot_Changed);
        WireToggle(LootHistoryEnabled, GameHudOptions_Changed);
        WireToggle(LootTargetedOnlyEnabled, GameHudOptions_Changed);
        EditLootOverlayButton.Click += EditLootOverlay_Click;
        WireToggle(UniqueLootSoundsEnabled, GameHudOptions_Changed);
        LootSoundVolumeSlider.ValueChanged += LootSoundVolume_Changed;
        NonLpBrightness.ValueChanged += NonLpBrightness_Changed;
        WireToggle(LootAnimationsEnabled, LootAlertOptions_Changed);
        WireToggle(HealthPotionAlertsEnabled, LootAlertOptions_Changed);
        WireToggle(ExaltedAlertsEnabled, LootAlertOptions_Changed);
        ExaltedCountSelector.SelectionChanged += LootAlertOptions_Changed;
        ExaltedTierSelector.SelectionChanged += LootAlertOptions_Changed;
        var soundRows = new StackPanel();
        foreach (var soundSelector in new[] { LpSound0, LpSound1, LpSound2, LpSound3, LpSound4 })
        {
            var previewButton = new Button();
            previewButton.Click += PreviewLpSound_Click;
            soundSelector.SelectionChanged += LpSound_Changed;
            soundRows.Children.Add(Row(previewButton, soundSelector));
        }

        RunAllVisible.Checked += AutoLoot_Changed;
        RunSelected.Checked += AutoLoot_Changed;
        RunDisabled.Checked += AutoLoot_Changed;
        MaximumLootDistance.ValueChanged += LootDistance_Changed;
        MinimumGold.TextChanged += MinimumGold_Changed;
        WireToggle(FinishCombat, AutoLoot_Changed);
        WireToggle(ReturnAfterLoot, AutoLoot_Changed);
        WireToggle(IndependentLoot, AutoLoot_Changed);
        AutoLootSection.Content = Stack(
            PickUpVisible, HighlightLootEnabled, LootHistoryEnabled, LootTargetedOnlyEnabled, EditLootOverlayButton,
            GameHudEditHint, UniqueLootSoundsEnabled, LootSoundVolumeSlider, GameHudVolumeLabel, NonLpBrightness, NonLpBrightnessText,
            LootAnimationsEnabled, HealthPotionAlertsEnabled, ExaltedAlertsEnabled, ExaltedCountSelector,
            ExaltedTierSelector, soundRows, Stack(RunAllVisible, RunSelected, RunDisabled), SelectedTypesPanel,
            MaximumLootDistance, LootDistanceLabel, MinimumGold, FinishCombat, ReturnAfterLoot, IndependentLoot);

        UniqueSearch.TextChanged += UniqueSearch_Changed;
        TargetedUniquesSection.Content = Stack(UniqueSearch, UniqueResults, UniqueCatalogStatus, NoUniqueTargets);

        WireToggle(MirrorEnabled, Mirror_Changed);
        var interactAllButton = new Button();
        interactAllButton.Click += InteractAll_Click;

        WireToggle(FocusEnabled, KeepActive_Changed);
        WireToggle(ControllerFocusEnabled, KeepActive_Changed);
        WireToggle(KeepActive, KeepActive_Changed);
        WireToggle(DeathFocusEnabled, DeathFocus_Changed);
        WireToggle(HoverFocus, KeepActive_Changed);
        WireFocusBinding(FocusNextKey);
        WireFocusBinding(FocusPreviousKey);
        WireFocusBinding(FocusHomeKey);
        WireToggle(WrapFocusNext, FocusOptions_Changed);
        WireToggle(WrapFocusPrevious, FocusOptions_Changed);
        WireToggle(DirectControllerFocusEnabled, FocusOptions_Changed);
        WireToggle(FocusTagEnabled, GameHudOptions_Changed);
        FpsSlider.ValueChanged += Fps_Changed;
        FocusSection.Content = Stack(
            FocusEnabled, ControllerFocusEnabled, KeepActive, DeathFocusEnabled, HoverFocus, FocusNextKey,
            FocusPreviousKey, FocusHomeKey, WrapFocusNext, WrapFocusPrevious, DirectControllerFocusEnabled,
            FocusTagEnabled, FpsSlider, FpsLabel);

        var savePathsButton = new Button();
        savePathsButton.Click += SavePaths_Click;
        var diagnosticsButton = new Button();
        diagnosticsButton.Click += Diagnostics_Click;
        BossInspectorButton.Click += OnBossMonitorClick;
        WireToggle(StartWindowsEnabled, Settings_Changed);
        WireToggle(CloseBehavior, Settings_Changed);
        WireToggle(CheckUpdates, Settings_Changed);
        WireToggle(AutomaticUpdates, Settings_Changed);
        WireToggle(AccountTracking, Settings_Changed);
        updateAction.Click += OnUpdateClick;
        PreferencesSection.Content = Stack(
            SteamPathBox, GamePathBox, savePathsButton, diagnosticsButton, BossInspectorButton, StartWindowsEnabled,
            CloseBehavior, CheckUpdates, AutomaticUpdates, AccountTracking, updateAction);

        var content = Stack(
            Row(HeaderAnimatedLogo, MainInputSummary, HeaderLinks), Row(setupTab, followTab, controllersTab, preferencesTab),
            LicenseHeader, ActionError, SessionStatus, SessionCount, Row(openSteamButton, launchAllButton, arrangeButton, forceKillButton),
            SetupSection, ClientCards, ArrangeFollowersSection, FollowSection, CombatSection, InteractionsSection,
            FlaskSection, AutoLootSection, TargetedUniquesSection, MirrorEnabled, interactAllButton, FocusSection,
            PreferencesSection, Activity);
        var root = new Grid();
        root.Children.Add(new ScrollViewer { Content = content });
        root.Children.Add(WelcomeHost);
        Content = root;
    }

    private void WireFocusBinding(Button button)
    {
        button.Click += FocusBinding_Click;
        button.PreviewKeyDown += FocusBinding_KeyDown;
        button.PreviewMouseDown += FocusBinding_MouseDown;
        button.PreviewMouseWheel += FocusBinding_Wheel;
        button.LostKeyboardFocus += FocusBinding_LostFocus;
    }

    /// <summary>
    /// The handler runs on every checked or unchecked transition, so it must read the control's
    /// current state rather than assume a direction. Indeterminate is not subscribed, so a
    /// three-state box moving to null raises nothing here.
    /// </summary>
    private static void WireToggle(ToggleButton toggle, RoutedEventHandler handler)
    {
        toggle.Checked += handler;
        toggle.Unchecked += handler;
    }

    /// <summary>
    /// Children are added in argument order, which is their top-to-bottom order on screen. Passing
    /// an element that already has a parent makes Add throw, so each control may be given to Stack
    /// or Row only once.
    /// </summary>
    private static StackPanel Stack(params UIElement[] children)
    {
        var panel = new StackPanel();
        foreach (var child in children)
        {
            panel.Children.Add(child);
        }

        return panel;
    }

    private static StackPanel Row(params UIElement[] children)
    {
        var panel = Stack(children);
        panel.Orientation = Orientation.Horizontal;
        return panel;
    }
}
