/*
 * Code-built pieces around the main window: a handler that saves the focus and keep-active toggles
 * and re-registers keys, an activation dialog that starts the session and adopts running games
 * once a license is accepted, a per-slot Steam launch, and a support zip of logs and status files.
 * It also holds the observable rows for loot categories and targeted uniques, the catalog search
 * that mixes them, and an always-on-top boss monitor that shows the current ability and hazards
 * without taking focus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using LastEpochMultiPilot.Core;
using Velopack;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Orientation = System.Windows.Controls.Orientation;
using TextBox = System.Windows.Controls.TextBox;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    /// <summary>
    /// Returns early while ready is false, so setting the checkboxes before then saves nothing.
    /// Each call reads all four checkboxes, not just the sender, saves them, re-registers keys to
    /// match, then awaits PrepareAccess.
    /// </summary>
    private async void KeepActive_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.SmartFocus = FocusEnabled.IsChecked == true;
        preferences.ControllerSmartFocus = ControllerFocusEnabled.IsChecked == true;
        preferences.KeepActive = KeepActive.IsChecked == true;
        preferences.HoverFocus = HoverFocus.IsChecked == true;
        session?.SavePreferences();
        RegisterKeys();
        await PrepareAccess();
    }

    /// <summary>
    /// Does nothing in preview. ShowDialog blocks until the dialog closes, and the success flag
    /// records whether it closed through a successful activation. The license UI is refreshed on
    /// every close, but the session and running games are set up only after success.
    /// </summary>
    private async Task ShowActivationDialogAsync()
    {
        if (preview) return;
        var email = new TextBox { MinWidth = 340, Margin = new Thickness(0, 10, 0, 12) };
        var activate = new Button { Content = AppText.ActivateLicense, Style = (Style)FindResource("PrimaryButton"), Padding = new Thickness(12, 6, 12, 6), Margin = new Thickness(0, 0, 8, 0) };
        var cancel = new Button { Content = AppText.Cancel, Padding = new Thickness(12, 6, 12, 6) };
        var help = new TextBlock { Text = AppText.EmailActivationHelp, TextWrapping = TextWrapping.Wrap, MaxWidth = 380 };
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Children = { activate, cancel } };
        var content = new StackPanel { Margin = new Thickness(18), Children = { new Image { Source = new BitmapImage(new Uri(CustomerBuild.StandaloneLogoUri)), Width = 250, Stretch = System.Windows.Media.Stretch.Uniform, HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Margin = new Thickness(0, 0, 0, 22) }, help, email, buttons } };
        var window = new Window
        {
            Owner = this, Title = AppText.GetAccess, Width = 430, SizeToContent = SizeToContent.Height, ResizeMode = ResizeMode.NoResize,
            WindowStartupLocation = WindowStartupLocation.CenterOwner, Background = Background, Content = content
        };
        var success = false;
        activate.Click += async (_, _) =>
        {
            // success is set only after ActivateLicense returns. If it throws, its message is
            // shown and the dialog stays open for another try.
            try { ActivateLicense(email.Text); success = true; window.Close(); }
            catch (Exception ex) { MessageBox.Show(ex.Message, "Activación", MessageBoxButton.OK, MessageBoxImage.Warning); }
        };
        cancel.Click += (_, _) => window.Close();
        // Gives the email box keyboard focus as soon as the dialog appears.
        window.Loaded += (_, _) => email.Focus();
        window.ShowDialog();
        RefreshLicenseUi();
        if (success)
        {
            SetActivity(AppText.StatusReady);
            // Initialize and AdoptRunningGames run only after the license is active, each wrapped
            // by Guard.
            if (session is not null) await Guard(session.Initialize);
            await Guard(AdoptRunningGames);
        }
    }

    private async void LaunchSlotSteam_Click(object sender, RoutedEventArgs e)
    {
        if (session is null) return;
        // The clicked button's Tag must carry its ClientSlot. Any other Tag is ignored.
        if (((Button)sender).Tag is not ClientSlot slot) return;
        await Guard(() => LaunchSteamAsync(slot));
    }

    private async void ShareLogs_Click(object sender, RoutedEventArgs e)
    {
        if (session is null) return;
        // The button stays disabled while the zip is built, and finally re-enables it on success
        // or failure.
        SupportLogsButton.IsEnabled = false;
        try
        {
            // Writes the live status first, so the bundle holds the current state.
            session.WriteLiveStatus(following);
            var root = session.DataRoot;
            var supportDir = Path.Combine(root, "support");
            // The name is stamped to the second and placed under the data root's support folder.
            var zipPath = Path.Combine(supportDir, $"soporte_epocha_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
            // Takes each slot's status file, skipping slots whose path is empty or blank.
            var files = Slots.Select(slot => slot.State.StatusPath).Where(path => !string.IsNullOrWhiteSpace(path)).ToArray();
            var context = SupportLogBundle.BuildContext(Slots, AppVersion);
            // Builds the zip on a pool thread so the window stays responsive.
            await Task.Run(() => SupportLogBundle.Create(zipPath, root, files, context));
            SetActivity(AppText.SupportZipCreated);
            // Opens Explorer with the new zip selected. An exception from any step, including this
            // one, is shown in the activity line after the failure text.
            Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{zipPath}\"") { UseShellExecute = true });
        }
        catch (Exception ex) { SetActivity(AppText.SupportZipFailed + ex.Message); }
        finally { SupportLogsButton.IsEnabled = true; }
    }
}

/// <summary>
/// Row for one loot category. Name and Category are fixed, and changes to Selected go through Set.
/// </summary>
public sealed class ChaseTypeRow : Observable
{
    private bool selected;
    public ChaseTypeRow(string name, LootCategory category, bool selected) { Name = name; Category = category; this.selected = selected; }
    public string Name { get; }
    public LootCategory Category { get; }
    public bool Selected { get => selected; set => Set(ref selected, value); }
}

/// <summary>
/// Search compares Id with UniqueTargetRow.Id to swap a catalog hit for its existing target row.
/// </summary>
public sealed record UniqueCatalogEntry(ushort Id, string Name)
{
    /// <summary>
    /// A blank search lists the targets. Otherwise the first 50 catalog entries whose names hold
    /// the text, ignoring case, are listed by name, each as its target row when it is already
    /// targeted.
    /// </summary>
    public static IReadOnlyList<object> Search(IEnumerable<UniqueCatalogEntry> catalog, string text, IReadOnlyList<UniqueTargetRow> targets) =>
        string.IsNullOrWhiteSpace(text) ? targets.ToArray<object>()
            : catalog.Where(entry => entry.Name.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase))
                .OrderBy(entry => entry.Name, StringComparer.CurrentCultureIgnoreCase)
                .Take(50)
                .Select(entry => targets.FirstOrDefault(target => target.Id == entry.Id) ?? (object)entry)
                .ToArray();
}

/// <summary>
/// Row for a targeted unique. Search returns these in place of catalog entries, so a list can show
/// and edit each target's minimum.
/// </summary>
public sealed class UniqueTargetRow : Observable
{
    private int minimumLp;
    /// <summary>
    /// Values outside 0..4 are clamped, e.g. 7 becomes 4 and -1 becomes 0; the setter applies the
    /// same rule. The parameters carry the property names, so saved preferences load through it.
    /// </summary>
    public UniqueTargetRow(ushort id, string name, int minimumLp) { Id = id; Name = name; this.minimumLp = Math.Clamp(minimumLp, 0, 4); }
    public ushort Id { get; }
    public string Name { get; }
    public int MinimumLp { get => minimumLp; set => Set(ref minimumLp, Math.Clamp(value, 0, 4)); }
}

/// <summary>
/// Small tool window kept on top and out of the taskbar that never takes focus, so input stays with
/// the game.
/// </summary>
internal sealed class BossMonitorWindow : Window
{
    /// <summary>
    /// Index of the extended window style in GetWindowLongPtr and SetWindowLongPtr.
    /// </summary>
    private const int GwlExStyle = -20;
    /// <summary>
    /// WS_EX_NOACTIVATE: clicking the window does not activate it.
    /// </summary>
    private const long WsExNoActivate = 0x08000000L;

    private readonly TextBlock current;
    private readonly TextBlock phase;
    private readonly TextBlock meaning;
    private readonly StackPanel history;
    private readonly StackPanel hazards;

    public BossMonitorWindow()
    {
        current = new TextBlock { FontSize = 28, Foreground = new SolidColorBrush(Color.FromRgb(169, 124, 255)), TextWrapping = TextWrapping.Wrap, Text = "" };
        phase = new TextBlock { FontSize = 12, Foreground = Brushes.LightGray, Margin = new Thickness(0, 5, 0, 8) };
        meaning = new TextBlock { FontSize = 15, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 2) };
        history = new StackPanel();
        hazards = new StackPanel();
        Title = "";
        Width = 420;
        Height = 680;
        MinWidth = 350;
        MinHeight = 280;
        Topmost = true;
        // Keeps the first Show from activating the window. The extended style added later keeps
        // clicks from doing so.
        ShowActivated = false;
        ShowInTaskbar = false;
        WindowStyle = WindowStyle.ToolWindow;
        Background = new SolidColorBrush(Color.FromRgb(18, 19, 22));
        // Places the window 20 px inside the right edge of the work area, never left of 0. With a
        // work area ending at 1920, Left is 1920 - 420 - 20 = 1480.
        Left = Math.Max(0, SystemParameters.WorkArea.Right - Width - 20);
        Top = SystemParameters.WorkArea.Top + 35;
        var panel = new StackPanel { Margin = new Thickness(14) };
        panel.Children.Add(current);
        panel.Children.Add(meaning);
        panel.Children.Add(phase);
        panel.Children.Add(new TextBlock { Text = "", Foreground = Brushes.LightGray, FontSize = 11, Margin = new Thickness(0, 4, 0, 5) });
        panel.Children.Add(history);
        panel.Children.Add(new TextBlock { Text = "", FontSize = 12, Foreground = Brushes.LightGray, Margin = new Thickness(0, 12, 0, 5) });
        panel.Children.Add(hazards);
        panel.Children.Add(new TextBlock { Text = "", Foreground = Brushes.Gray, FontSize = 10, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 12, 0, 0) });
        Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        // The native handle exists only from SourceInitialized on. The flag is ORed into the
        // current style so other style bits stay set.
        SourceInitialized += (_, _) =>
        {
            var handle = new WindowInteropHelper(this).Handle;
            SetStyle(handle, GwlExStyle, new IntPtr(GetStyle(handle, GwlExStyle).ToInt64() | WsExNoActivate));
        };
    }

    /// <summary>
    /// Shows the ability in progress, what it means, the fight's phase and the abilities before it.
    /// </summary>
    public void Update(string ability, string abilityMeaning, string fightPhase, IEnumerable<string> earlier)
    {
        current.Text = ability;
        meaning.Text = abilityMeaning;
        phase.Text = fightPhase;
        // Rebuilt from scratch on each call, so earlier must hold the full history, not only new
        // lines.
        history.Children.Clear();
        foreach (var line in earlier)
            history.Children.Add(new TextBlock { Text = line, FontSize = 12, Foreground = Brushes.LightGray, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 2) });
    }

    public void UpdateHazards(IEnumerable<string> lines)
    {
        hazards.Children.Clear();
        // Lines that contain AppText.CurrentPhase are drawn in gold, all others in light gray.
        foreach (var line in lines)
            hazards.Children.Add(new TextBlock { Text = line, FontSize = 11, Foreground = line.Contains(AppText.CurrentPhase) ? Brushes.Gold : Brushes.LightGray, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 3, 0, 3) });
    }

    /// <summary>
    /// The pointer-sized W entry points, declared with nint so the style value fits both 32-bit and
    /// 64-bit processes.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")] private static extern nint GetStyle(nint window, int index);
    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] private static extern nint SetStyle(nint window, int index, nint value);
}
