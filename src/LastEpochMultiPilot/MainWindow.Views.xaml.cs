using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using LastEpochMultiPilot.Core;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using CheckBox = System.Windows.Controls.CheckBox;
using Orientation = System.Windows.Controls.Orientation;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    /// <summary>
    /// The item sources and templates InitializeComponent leaves out. Runs before FillControls,
    /// which selects the stored values in them. The display, combat and loot selectors are filled
    /// with their sections (RefreshFocusDisplays, RefreshCombatCharacters,
    /// InitializeLootAlertSettings).
    /// </summary>
    private void InitializeViews()
    {
        ClientCards.ItemTemplate = ClientCardTemplate();
        ClientCards.ItemsSource = Slots;
        ClientCountSelector.ItemsSource = new[] { 1, 2, 3, 4 };
        // Windows serves up to four game controllers; the list counts them from 1, so its index
        // is the stored ControllerIndex.
        PhysicalSource.ItemsSource = new[] { 1, 2, 3, 4 };
        NameplateFont.ItemsSource = NameplateFonts;
        NameplateFont.DisplayMemberPath = nameof(NameplateOptions.FontOption.Label);
        NameplateFont.SelectedValuePath = nameof(NameplateOptions.FontOption.Key);
        foreach (var colorSelector in new[] { SharedNameplateColor, P1NameColor, P2NameColor, P3NameColor, P4NameColor })
            colorSelector.ItemsSource = NameplateColors;
        WarpControllerSelector.ItemsSource = ActionBinding.ButtonChoices(preferences.WarpController);
    }

    /// <summary>
    /// One card per client: its key and role, the states it reports, its follow switch and its
    /// own buttons (Steam, launch, focus, test pulse, force kill). Each button carries the card's
    /// slot in its Tag, where the handlers read it.
    /// </summary>
    private DataTemplate ClientCardTemplate()
    {
        var card = new FrameworkElementFactory(typeof(StackPanel));
        var title = TemplateRow(typeof(TextBlock), TextBlock.TextProperty, nameof(ClientSlot.Key));
        title.AppendChild(Element(typeof(TextBlock), TextBlock.TextProperty, nameof(ClientSlot.Role)));
        card.AppendChild(title);
        foreach (var state in new[]
                 {
                     nameof(ClientSlot.Status), nameof(ClientSlot.Detail), nameof(ClientSlot.SteamSignInStatus),
                     nameof(ClientSlot.ControllerStatus), nameof(ClientSlot.FollowStatus), nameof(ClientSlot.AssistStatus),
                     nameof(ClientSlot.FlaskStatus), nameof(ClientSlot.LootStatus), nameof(ClientSlot.RecoveryStatus)
                 })
            card.AppendChild(Element(typeof(TextBlock), TextBlock.TextProperty, state));
        card.AppendChild(Element(typeof(CheckBox), ToggleButton.IsCheckedProperty, nameof(ClientSlot.FollowEnabled)));
        var buttons = new FrameworkElementFactory(typeof(StackPanel));
        buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
        buttons.AppendChild(CardButton(LaunchSlotSteam_Click, nameof(ClientSlot.CanAct)));
        buttons.AppendChild(CardButton(OnLaunchClick, nameof(ClientSlot.CanLaunch)));
        buttons.AppendChild(CardButton(Focus_Click, null));
        buttons.AppendChild(CardButton(TestController_Click, null));
        buttons.AppendChild(CardButton(OnForceKillClick, nameof(ClientSlot.CanForceKill)));
        card.AppendChild(buttons);
        return new DataTemplate { VisualTree = card };
    }

    /// <summary>
    /// A binding with no path hands the card's slot itself to the Tag. enabledWhen names the
    /// slot's switch that allows the button, if it has one.
    /// </summary>
    private static FrameworkElementFactory CardButton(RoutedEventHandler click, string? enabledWhen)
    {
        var button = new FrameworkElementFactory(typeof(Button));
        button.SetBinding(TagProperty, new Binding());
        button.AddHandler(ButtonBase.ClickEvent, click);
        if (enabledWhen is not null)
            button.SetBinding(IsEnabledProperty, new Binding(enabledWhen));
        return button;
    }
}
