/*
 * Window event handlers for the multi-client panel. Most handlers copy a control's state into the
 * shared `preferences` object and then save it through `session`. The `ready` flag keeps that
 * write-back from running while controls are still being filled from saved values. The launch path
 * first adopts clients that are already running, then launches the rest, waits for each game
 * process and attaches it to its slot. Follow mode, the Ctrl+Alt global hot keys (dispatched in
 * `Message`) and focus changes all end up in `ChangeFocusAsync` or `StopFollow`. The HUD handlers
 * keep the loot overlay, the focus tag and the loot sounds in step with their checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Numerics;
using Bootstrap;
using LastEpochMultiPilot;
using LastEpochMultiPilot.Core;
using Microsoft.Win32;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Cursors = System.Windows.Input.Cursors;
using IProgress = System.IProgress<double>;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Size = System.Windows.Size;
using Slider = System.Windows.Controls.Slider;
using TextBox = System.Windows.Controls.TextBox;
using Velopack;
using Window = System.Windows.Window;

namespace LastEpochMultiPilot;

public partial class MainWindow
{
    private void Privacy_Changed(object sender, RoutedEventArgs e)
    {
        // `ready` is false while controls are being set from preferences (`ResetNameplates_Click`
        // clears it around `InitializeNameplates`). The Checked events raised by that setup
        // therefore write nothing back and save nothing.
        if (!ready) return;
        preferences.PrivacyMode = PrivacyEnabled.IsChecked == true;
        // With no session, the change stays in memory only and is not persisted.
        session?.SavePreferences();
    }

    private void Respawn_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.AutoRespawn = AutoRespawnEnabled.IsChecked == true;
        session?.SavePreferences();
    }

    private void SetActivity(string message)
    {
        // Every status message goes to both the activity line and the session status, so the two
        // always show the same text.
        Activity.Text = message;
        SessionStatus.Text = message;
    }

    private async void Steam_Click(object s, RoutedEventArgs e)
    {
        // The work runs inside `Guard`. Failures such as a missing Steam install are thrown as
        // exceptions carrying a user-facing message, not returned.
        await Guard(async () =>
        {
            SetActivity("Opening Steam.");
            if (!GameLauncher.OpenSteam(preferences.SteamPath)) throw new InvalidOperationException("Steam was not found.");
            // The 1.5 s pause gives the opened process time to start before presence is refreshed.
            await Task.Delay(1500);
            await RefreshPresence();
        });
    }

    private async void Game_Click(object s, RoutedEventArgs e)
    {
        await Guard(async () =>
        {
            // Running games are adopted before the launch list is built, so a client that is
            // already open is not launched a second time. `launches` holds only slots that are
            // neither owned nor running.
            await AdoptRunningGames();
            var launches = Slots.Where(p => !p.Owned && !p.Running).ToArray();
            if (launches.Length == 0) throw new InvalidOperationException("All clients are already open.");
            foreach (var player in launches) SetActivity($"Opening {player.Key}.");
            // The launch call runs off the UI thread and returns process ids that pair with
            // `launches` by index. If it returns fewer ids than slots, the loop bound skips the
            // extra slots and they count as not launched.
            var pids = await Task.Run(() => GameLauncher.LaunchEpoch(preferences.GamePath,
                launches.Select(player => new GameProfile(player.ProfilePath)).ToArray(), preferences.Accounts));
            int launched = 0;
            for (int i = 0; i < launches.Length && i < pids.Length; i++)
            {
                var player = launches[i];
                SetActivity($"Loading {player.Key}.");
                // The returned id belongs to a launcher, so this waits up to 120 s for its child
                // game process. A result of zero or less leaves the slot unowned and uncounted.
                var found = await Task.Run(() => GameProcessLocator.WaitForLauncherChild(pids[i], TimeSpan.FromSeconds(120)));
                if (found <= 0)
                    continue;
                // If the process cannot be opened (zero handle), the slot is skipped and is
                // neither marked owned nor attached.
                var handle = GameLauncher.OpenProcess(found);
                if (handle == IntPtr.Zero)
                    continue;
                // `Owned` and `GamePid` are what `ForceKillClient_Click` later uses to decide
                // which clients this panel may close.
                player.Owned = true;
                player.GamePid = found;
                AttachClient(player, handle);
                launched++;
            }
            await RefreshPresence();
            GameLauncher.TrackProfileAccounts(preferences.Accounts, Slots.Select(slot => (slot.Key, slot.ProfilePath)));
            // For example, 3 slots launched and 2 attached gives "2 of 3 …". All 3 attached gives
            // "3 … ready". The singular caption is chosen when the count is 1.
            SetActivity(launched == launches.Length
                ? $"{launched} {AppText.Caption(launched == 1 ? AppText.CaptionUnit.Session : AppText.CaptionUnit.Sessions)} ready."
                : $"{launched} of {launches.Length} {AppText.Caption(launches.Length == 1 ? AppText.CaptionUnit.ClientOpen : AppText.CaptionUnit.ClientsOpen)}.");
        });
    }

    private async void ForceKillClient_Click(object sender, RoutedEventArgs e)
    {
        await Guard(async () =>
        {
            // Only slots marked `Owned` with a positive pid are closed. Other running clients are
            // left alone.
            var owned = Slots.Where(p => p.Owned && p.GamePid > 0).Select(p => p.GamePid).ToArray();
            if (owned.Length == 0)
            {
                SetActivity("No opened client to close.");
                return;
            }
            // Processes are closed on a background thread. The 500 ms delay lets them exit before
            // slots are re-adopted and presence is refreshed.
            await Task.Run(() => { foreach (var pid in owned) GameLauncher.CloseProcess(pid); });
            await Task.Delay(500);
            await AdoptRunningGames();
            await RefreshPresence();
            SetActivity("Opened clients closed.");
        });
    }

    private async void KillAllAndSteam_Click(object sender, RoutedEventArgs e)
    {
        await Guard(async () =>
        {
            SetActivity("Closing all clients.");
            // Channels are shut down before any game process is closed.
            ShutdownChannels();
            await Task.Run(() => GameLauncher.CloseLastEpochGames(preferences.GamePath));
            // If Steam is running it is restarted; otherwise it is opened. Unlike in
            // `Steam_Click`, a failed open is not reported here.
            if (GameLauncher.SteamRunning())
            {
                SetActivity("Restarting Steam.");
                await Task.Run(() => GameLauncher.RestartSteam(preferences.SteamPath, 50));
            }
            else GameLauncher.OpenSteam(preferences.SteamPath);
            await RefreshPresence();
            SetActivity("Clients closed.");
        });
    }

    private void Focus_Click(object s, RoutedEventArgs e)
    {
        // Each focus button carries its `ClientSlot` in `Tag`. A sender without one is ignored.
        if ((s as Button)?.Tag is not ClientSlot player) return;
        FocusSlot(player.Number);
    }

    private void FocusSlot(int number)
    {
        // The returned task is discarded so the click returns at once. Exceptions inside
        // `ChangeFocusAsync` are not observed here.
        _ = ChangeFocusAsync(number);
    }

    private async void LaunchAll_Click(object s, RoutedEventArgs e)
    {
        await Guard(async () =>
        {
            await AdoptRunningGames();
            var launches = Slots.Where(p => !p.Owned && !p.Running).ToArray();
            if (launches.Length == 0) throw new InvalidOperationException("All clients are already open.");
            foreach (var player in launches) SetActivity($"Opening {player.Key}.");
            var pids = await Task.Run(() => GameLauncher.LaunchEpoch(preferences.GamePath,
                launches.Select(player => new GameProfile(player.ProfilePath)).ToArray(), preferences.Accounts));
            int launched = 0;
            for (int i = 0; i < launches.Length && i < pids.Length; i++)
            {
                var player = launches[i];
                SetActivity($"Loading {player.Key}.");
                var found = await Task.Run(() => GameProcessLocator.WaitForLauncherChild(pids[i], TimeSpan.FromSeconds(120)));
                if (found <= 0)
                    continue;
                var handle = GameLauncher.OpenProcess(found);
                if (handle == IntPtr.Zero)
                    continue;
                player.Owned = true;
                player.GamePid = found;
                AttachClient(player, handle);
                launched++;
            }
            await RefreshPresence();
            GameLauncher.TrackProfileAccounts(preferences.Accounts, Slots.Select(slot => (slot.Key, slot.ProfilePath)));
            SetActivity(launched == launches.Length
                ? $"{launched} {AppText.Caption(launched == 1 ? AppText.CaptionUnit.Session : AppText.CaptionUnit.Sessions)} ready."
                : $"{launched} of {launches.Length} {AppText.Caption(launches.Length == 1 ? AppText.CaptionUnit.ClientOpen : AppText.CaptionUnit.ClientsOpen)}.");
        });
    }

    private void Arrange_Click(object s, RoutedEventArgs e)
    {
        // Arranging is refused while a window transition is in progress.
        if (windowTransition) return;
        NativeWindows.Arrange(Slots.ToArray());
    }

    private void ToggleFollow_Click(object s, RoutedEventArgs e)
    {
        // Only the flag changes here. The toggle is hidden until `StopFollow` shows it again.
        following = true;
        FollowToggle.Visibility = Visibility.Collapsed;
        SetActivity($"{AppText.Clients} {AppText.Synced}");
    }

    private void StopFollow()
    {
        // Warps and pending test and interact pulses are cleared first. A zero movement vector is
        // then written to every connected channel, so followers do not keep their last direction.
        CancelWarps();
        following = false;
        testPulses.Clear();
        interactPulses.Clear();
        foreach (var p in Slots)
            p.Channel?.Write(Vector2.Zero, true, preferences.KeepActive, preferences.TargetFps);
        FollowToggle.Visibility = Visibility.Visible;
        FollowSection.IsExpanded = true;
        SetActivity($"{AppText.Clients} {AppText.Ready}");
    }

    private void StopFollow_Click(object sender, RoutedEventArgs e) => StopFollow();

    private void TestController_Click(object s, RoutedEventArgs e)
    {
        if ((s as Button)?.Tag is not ClientSlot player) return;
        // Slot 1 is the main client that drives the followers, so it gets a message instead of a
        // test pulse.
        if (player.Number == 1)
        {
            SetActivity(AppText.MainMovementControlsFollower);
            return;
        }
        // The checks run in order: the channel must report itself attached at the current tick,
        // then be attached with a nonzero poll count. Each failure shows its own message.
        if (player.Channel?.Health.Attached(Environment.TickCount64) != true)
        {
            SetActivity(AppText.NotConnectedYet);
            return;
        }
        if (player.Channel.Attached != true || player.Channel.Polls == 0)
        {
            SetActivity(AppText.IsNotAcceptingChanges);
            return;
        }
        // Each click is a discrete 220 ms burst.
        FocusSlot(player.Number);
        // Pulses are keyed by slot number, so a repeat click replaces the pending pulse rather
        // than adding a second one. A click at tick 10,000 stores the end tick 10,220.
        testPulses[player.Number] = (new Vector2(0.45f, 0), Environment.TickCount64 + 220);
        SetActivity($"{player.Key}: {AppText.MovementPulseEast}");
    }

    private void SetupTab_Click(object sender, RoutedEventArgs e) => SetupSection.IsExpanded = true;
    private void FollowTab_Click(object sender, RoutedEventArgs e) => FollowSection.IsExpanded = true;
    private void ControllersTab_Click(object sender, RoutedEventArgs e) => SetupSection.IsExpanded = true;
    private void PreferencesTab_Click(object sender, RoutedEventArgs e) => PreferencesSection.IsExpanded = true;

    private async void Settings_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.KeepActive = KeepActive.IsChecked == true;
        preferences.StartWithWindows = StartWindowsEnabled.IsChecked == true;
        // The checkbox maps onto only two of the close behaviours: `MinimizeToTray` when checked,
        // `Ask` otherwise.
        preferences.CloseBehavior = CloseBehavior.IsChecked == true ? CloseAction.MinimizeToTray : CloseAction.Ask;
        preferences.CheckUpdatesAtLaunch = CheckUpdates.IsChecked == true;
        preferences.AutomaticUpdates = AutomaticUpdates.IsChecked == true;
        preferences.AccountTracking = AccountTracking.IsChecked == true;
        await StartupRegistration.Apply(preferences.StartWithWindows);
        // The startup setting is read back after applying, so the saved value reflects what the
        // registration really ended up as, even if applying it did not take effect.
        preferences.StartWithWindows = StartupRegistration.Enabled();
        session?.SavePreferences();
        // Account tracking is started or stopped to match the checkbox on every settings change,
        // not only when that checkbox changed.
        if (preferences.AccountTracking) GameLauncher.StartProfileAccountTracking(preferences.Accounts, Slots.Select(slot => (slot.Key, slot.ProfilePath)));
        else GameLauncher.StopProfileAccountTracking();
        // Enabling update checks starts a new check and keeps its task. Otherwise the buttons are
        // refreshed only when no check is pending (`updateCheck` is null or completed).
        if (CheckUpdates.IsChecked == true) updateCheck = CheckCustomerUpdatesAsync(false);
        else if (updateCheck?.IsCompleted != false) RefreshUpdateButtons();
    }

    /// <summary>
    /// Closes the program makes itself, a preview's and a restart's (App.RestartRequested) pass.
    /// Otherwise MinimizeToTray hides the panel to the notification area, and Ask lets the user
    /// close it (Yes), hide it there (No) or keep it open.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        base.OnClosing(e);
        if (preview || exiting || App.RestartRequested) return;
        var answer = preferences.CloseBehavior == CloseAction.MinimizeToTray ? MessageBoxResult.No
            : MessageBox.Show(this, AppText.CloseOrTray, AppText.ProductName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        // Yes lets the close go through. No and Cancel both cancel it, and only No goes on to hide
        // the window in the tray. `MinimizeToTray` behaves like an automatic No.
        if (answer == MessageBoxResult.Yes) return;
        e.Cancel = true;
        if (answer != MessageBoxResult.No) return;
        // The tray icon is created once and reused on every later hide.
        if (tray is null)
        {
            // The icon is the executable's own, and a click on it brings the panel back.
            tray = new() { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath!), Text = AppText.ProductName };
            tray.Click += (_, _) =>
            {
                // The icon is hidden before the window reappears, so the icon and the window are
                // never shown together.
                tray.Visible = false;
                Show();
                Activate();
            };
        }
        tray.Visible = true;
        Hide();
    }

    private async void Physical_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        // The old value is kept so controllers restart only when the setting actually changed or
        // nothing is attached yet.
        var was = preferences.PhysicalController;
        preferences.PhysicalController = MainPhysical.IsChecked == true;
        preferences.Slots[0].Controller = preferences.PhysicalController
            ? ControllerKind.Physical
            : ControllerKind.HardwareHint;
        session?.SavePreferences();
        // For example, unchanged and attached returns here, while unchanged but not attached still
        // restarts the controllers.
        if (was == preferences.PhysicalController && attached) return;
        await RestartControllers();
    }

    private void Transitions_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready)
            return;
        preferences.AutoTransitions = AutoTransitions.IsChecked == true;
        session?.SavePreferences();
    }

    private async Task PrepareStartAccess()
    {
        // The version check only warns; startup continues either way.
        if (!OperatingSystem.IsWindowsVersionAtLeast(10, 0, 17763))
            MessageBox.Show("Windows 11 is required.", AppText.ProductName, MessageBoxButton.OK,
                MessageBoxImage.Warning);
        if (!await Elevation.EnsureAdministrator())
        {
            // `exiting` is set before `Close` so that `OnClosing` lets the close through instead
            // of asking or hiding to the tray.
            exiting = true;
            Close();
        }
    }

    private async void Mirror_Changed(object sender, RoutedEventArgs e)
    {
        await Guard(async () =>
        {
            if (!ready)
                return;
            // `MirrorPreference` and `MirrorClients` are always set together. Turning mirroring
            // off also releases the automatic mirror before the composition is applied.
            if (MirrorEnabled.IsChecked == true)
            {
                preferences.MirrorPreference = MirrorMode.All;
                preferences.MirrorClients = true;
            }
            else
            {
                preferences.MirrorPreference = MirrorMode.None;
                preferences.MirrorClients = false;
                ReleaseAutomaticMirror();
            }
            session?.SavePreferences();
            await MirrorComposition.Apply(Slots, MirrorServer, preferences.MirrorClients);
        });
    }

    private void InteractAll_Click(object sender, RoutedEventArgs e)
    {
        // Only slots whose channel is valid and attached get a 140 ms interact pulse. The status
        // message is shown even if no slot qualifies.
        foreach (var player in Slots)
            if (player.Channel?.Health.Valid == true && player.Channel.Health.Attached(Environment.TickCount64))
                interactPulses[player.Number] = Environment.TickCount64 + 140;
        SetActivity(AppText.FocusClickSent);
    }

    private void Distance_Changed(
        object sender,
        RoutedPropertyChangedEventArgs<double> e)
    {
        // The label is updated before the `ready` check so it follows the slider even during
        // setup. It can still be null if the slider raises the event before the label exists.
        if (DistanceLabel is not null) DistanceLabel.Text = $"{e.NewValue:0.0} m";
        if (!ready) return;
        preferences.FollowDistance = e.NewValue;
        session?.SavePreferences();
    }

    private void Fps_Changed(
        object sender,
        RoutedPropertyChangedEventArgs<double> e)
    {
        if (FpsLabel is not null) FpsLabel.Text = $"{e.NewValue:0} fps";
        if (!ready) return;
        // The cast truncates, so a value of 59.7 is stored as 59.
        preferences.TargetFps = (int)e.NewValue;
        session?.SavePreferences();
    }

    private void SavePaths_Click(object sender, RoutedEventArgs e)
    {
        // Paths are trimmed and given to `InstallPaths` as well as stored in preferences.
        preferences.SteamPath = SteamPathBox.Text.Trim();
        preferences.GamePath = GamePathBox.Text.Trim();
        InstallPaths.RememberPaths(preferences.SteamPath, preferences.GamePath);
        session?.SavePreferences();
        SetActivity("Install paths saved.");
    }

    private void Diagnostics_Click(object sender, RoutedEventArgs e)
    {
        // The session data folder is opened in the file explorer through the shell. Without a
        // session, nothing happens.
        if (session is not null)
            Process.Start(new ProcessStartInfo(AppText.FileExplorer, session.DataRoot) { UseShellExecute = true });
    }

    private void RegisterKeys()
    {
        // Nothing is registered without a window handle, in preview mode, or while a focus or warp
        // key is being captured.
        if (handle == IntPtr.Zero || preview || focusCapture is not null || capturingWarpKey) return;
        for (int i = 1; i <= 4; i++)
        {
            // Ids 3101–3104 are always unregistered first, so turning `SmartFocus` off removes
            // them. They are re-registered as Ctrl+Alt+digit (no repeat) unless focus cycling
            // already uses that digit directly. For example, i = 2 gives id 3102 on Ctrl+Alt+2.
            NativeWindows.UnregisterHotKey(handle, 3100 + i);
            if (preferences.SmartFocus && !CycleUsesDirectKey((uint)(KeyInterop.VirtualKeyFromKey(Key.D0 + i)))
                && !NativeWindows.RegisterHotKey(handle, 3100 + i, 0x0002 | 0x0001 | 0x4000,
                    (uint)(KeyInterop.VirtualKeyFromKey(Key.D0 + i))))
                Activity.Text = AppText.SwitchingTwoClientsUnavailable;
        }
        // Id 3199 is Ctrl+Alt+Space. It is registered regardless of `SmartFocus` and stops
        // following.
        NativeWindows.UnregisterHotKey(handle, 3199);
        NativeWindows.RegisterHotKey(handle, 3199, 0x0002 | 0x0001 | 0x4000, 0x20);
    }

    private IntPtr Message(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        // 0x0312 is `WM_HOTKEY`. During key capture the hot key is swallowed, so it neither stops
        // following nor changes focus.
        if (message == 0x0312)
        {
        if (focusCapture is not null || capturingWarpKey)
        {
            handled = true;
            return IntPtr.Zero;
        }
        int id = wParam.ToInt32();
        if (id == 3199) StopFollow();
        else if (id is >= 3101 and <= 3104) FocusSlot(id - 3100);
        handled = true;
        }
        return IntPtr.Zero;
    }

    public NameplateOptions.FontOption[] NameplateFonts => NameplateOptions.Fonts;
    /// <summary>
    /// The colour choices are the palette's key names.
    /// </summary>
    public string[] NameplateColors => NameplateOptions.Palette.Keys.ToArray();

    private void InitializeNameplates()
    {
        NameplateEnabled.IsChecked = preferences.Nameplates.Enabled;
        // Scale is stored as a fraction and shown as a percentage, so 1.0 becomes 100. Missing
        // colour and alias entries for the four slots fall back to "Blue" and "Player".
        NameplateSize.Value = preferences.Nameplates.Scale * 100;
        NameplateFont.SelectedValue = preferences.Nameplates.Font;
        SeparateNameplateColors.IsChecked = preferences.Nameplates.PerPlayer;
        SharedNameplateColor.SelectedItem = preferences.Nameplates.SharedColor;
        var colors = new[] { P1NameColor, P2NameColor, P3NameColor, P4NameColor };
        for (var i = 0; i < 4; i++)
            colors[i].SelectedItem = preferences.Nameplates.PlayerColors.ElementAtOrDefault(i) ?? "Blue";
        var aliases = new[] { P1Alias, P2Alias, P3Alias, P4Alias };
        for (var i = 0; i < 4; i++)
            aliases[i].Text = preferences.Nameplates.Aliases.ElementAtOrDefault(i) ?? "Player";
        RefreshNameplateLayout();
    }

    private void RefreshNameplateLayout()
    {
        // The label can still be null when a change event fires during setup.
        if (NameplateSizeLabel is null)
            return;
        NameplateSizeLabel.Text = $"{NameplateSize.Value:0}%";
        // The per-player and shared colour pickers are never shown together.
        PlayerNameplateColors.Visibility = SeparateNameplateColors.IsChecked == true
            ? Visibility.Visible
            : Visibility.Collapsed;
        SharedNameplateColor.Visibility = SeparateNameplateColors.IsChecked == true
            ? Visibility.Collapsed
            : Visibility.Visible;
    }

    private void Nameplate_Changed(object sender, RoutedEventArgs e)
    {
        RefreshNameplateLayout();
        if (!ready)
            return;
        var values = preferences.Nameplates;
        values.Enabled = NameplateEnabled.IsChecked == true;
        // The percentage is turned back into a fraction, so 125 is stored as 1.25. An unselected
        // font is stored as "default", and an unselected colour as "Blue".
        values.Scale = (float)NameplateSize.Value / 100;
        values.Font = NameplateFont.SelectedValue as string ?? "default";
        values.Aliases = new[] { P1Alias, P2Alias, P3Alias, P4Alias }.Select(box => box.Text.Trim()).ToArray();
        values.PerPlayer = SeparateNameplateColors.IsChecked == true;
        values.SharedColor = SharedNameplateColor.SelectedItem as string ?? "Blue";
        values.PlayerColors = new[] { P1NameColor, P2NameColor, P3NameColor, P4NameColor }
            .Select(box => box.SelectedItem as string ?? "Blue").ToArray();
        session?.SavePreferences();
    }

    /// <summary>
    /// Size changes go through the same handler, so every nameplate value is rewritten and saved.
    /// </summary>
    private void NameplateSize_Changed(object sender, RoutedPropertyChangedEventArgs<double> e) => Nameplate_Changed(sender, e);

    private void ResetNameplates_Click(object sender, RoutedEventArgs e)
    {
        // `ready` is cleared so the control assignments made by `InitializeNameplates` do not save
        // a half-reset state. Aliases survive the reset, and preferences are saved once at the
        // end.
        ready = false;
        preferences.Nameplates = new NameplateOptions { Aliases = preferences.Nameplates.Aliases };
        InitializeNameplates();
        ready = true;
        session?.SavePreferences();
    }

    private void InitializeGameHud()
    {
        // A missing HUD section is created and normalised before any control reads it. Each
        // control is looked up by name and skipped if it is absent.
        preferences.GameHud ??= new();
        preferences.GameHud.Normalize();
        if (FindName("GameHudFocusTag") is CheckBox focusTag)
            focusTag.IsChecked = preferences.GameHud.FocusTag;
        if (FindName("GameHudLootHistory") is CheckBox lootHistory)
            lootHistory.IsChecked = preferences.GameHud.LootHistory;
        if (FindName("GameHudOnlyTargetedItems") is CheckBox onlyTargeted)
            onlyTargeted.IsChecked = preferences.GameHud.TargetedOnly;
        if (FindName("GameHudLootSounds") is CheckBox lootSounds)
            lootSounds.IsChecked = preferences.GameHud.UniqueLootSounds;
        if (FindName("GameHudVolume") is Slider volume)
            volume.Value = preferences.GameHud.LootSoundVolume;
        // Loot sounds are enabled only when both loot history and unique loot sounds are on.
        lootNotificationAudio.Configure(
            preferences.GameHud.LootHistory && preferences.GameHud.UniqueLootSounds,
            preferences.GameHud.LootSoundVolume,
            preferences.GameHud.LootLpSounds);
        InitializeLootAlertSettings();
        RefreshHudSettings();
    }

    private void GameHudOptions_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready)
            return;
        if (FindName("GameHudFocusTag") is CheckBox focusTag)
            preferences.GameHud.FocusTag = focusTag.IsChecked == true;
        if (FindName("GameHudLootHistory") is CheckBox lootHistory)
            preferences.GameHud.LootHistory = lootHistory.IsChecked == true;
        if (FindName("GameHudOnlyTargetedItems") is CheckBox onlyTargeted)
            preferences.GameHud.TargetedOnly = onlyTargeted.IsChecked == true;
        if (FindName("GameHudLootSounds") is CheckBox lootSounds)
            preferences.GameHud.UniqueLootSounds = lootSounds.IsChecked == true;
        lootNotificationAudio.Configure(
            preferences.GameHud.LootHistory && preferences.GameHud.UniqueLootSounds,
            preferences.GameHud.LootSoundVolume,
            preferences.GameHud.LootLpSounds);
        // Turning loot history off also ends layout editing. Turning the focus tag off hides the
        // tag that is showing.
        if (!preferences.GameHud.LootHistory)
            EndLootHudEdit();
        if (!preferences.GameHud.FocusTag)
            activePlayerTag?.Conceal();
        RefreshLootHudRows();
        RefreshHudSettings();
        session?.SavePreferences();
    }

    private void LootSoundVolume_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (!ready)
            return;
        // The volume is clamped to 0–1. The label shows it as a percentage, so 0.35 reads "35%".
        preferences.GameHud.LootSoundVolume = Math.Clamp(e.NewValue, 0, 1);
        lootNotificationAudio.Configure(
            preferences.GameHud.LootHistory && preferences.GameHud.UniqueLootSounds,
            preferences.GameHud.LootSoundVolume,
            preferences.GameHud.LootLpSounds);
        RefreshHudSettings();
        session?.SavePreferences();
    }

    private void ShowFocusTag(ClientSlot player)
    {
        focusTagPlayer = player.Number;
        focusTagAt = Environment.TickCount64;
        // This records which slot and tick the tag is for, and zeroes `nextHudPoll`, as the
        // loot-layout edit paths also do.
        nextHudPoll = 0;
    }

    private string HudPlayerName(int number)
    {
        var own = Slots.FirstOrDefault(slot => slot.Number == number)?.Channel?.Privacy.OwnName;
        // The owner name comes from the slot's channel and is null when the slot has no channel.
        // The alias is null when there are fewer aliases than `number`.
        return PlayerLabels.BuildSafeLabel(
            number,
            preferences.PrivacyMode,
            preferences.Nameplates.Aliases?.ElementAtOrDefault(number - 1),
            own);
    }

    private System.Windows.Media.Color HudPlayerColor(int number)
    {
        var nameplates = preferences.Nameplates;
        // Disabled nameplates use Blue. Shared mode uses `SharedColor`. Per-player mode uses entry
        // `number - 1`, or Blue if it is missing. An unknown colour name also falls back to the
        // Blue palette entry.
        var colorName = !nameplates.Enabled ? "Blue"
            : !nameplates.PerPlayer ? nameplates.SharedColor
            : nameplates.PlayerColors?.ElementAtOrDefault(number - 1) ?? "Blue";
        var rgb = NameplateOptions.Palette.GetValueOrDefault(colorName ?? "Blue", NameplateOptions.Palette["Blue"]);
        // Palette components range from 0 to 1 and are scaled to bytes, so 0.5 gives
        // `Math.Round(127.5)` = 128.
        return System.Windows.Media.Color.FromRgb(
            (byte)Math.Round(rgb[0] * 255),
            (byte)Math.Round(rgb[1] * 255),
            (byte)Math.Round(rgb[2] * 255));
    }

    private void EditLootOverlay_Click(object sender, RoutedEventArgs e)
    {
        // The button toggles edit mode, so a second click ends editing.
        if (editingLootHud)
        {
            EndLootHudEdit();
            return;
        }
        // The source is the last focused slot if it has a game process, otherwise any slot with
        // one. Editing starts only if that process has a window.
        var source = Slots.FirstOrDefault(slot => slot.Number == lastFocusedSlot && slot.GamePid > 0)
            ?? Slots.FirstOrDefault(slot => slot.GamePid > 0);
        if (source is null || NativeWindows.FindWindowByProcess(source.GamePid, false) == IntPtr.Zero)
        {
            SetActivity(AppText.GameWindowRequired);
            return;
        }
        editingLootHud = true;
        foreach (var slot in Slots) slot.Channel?.EditLayout(true);
        // Editing forces loot history on in both preferences and the checkbox. That change is not
        // saved until `EndLootHudEdit` saves.
        preferences.GameHud.LootHistory = true;
        if (FindName("GameHudLootHistory") is CheckBox lootHistory)
            lootHistory.IsChecked = true;
        nextHudPoll = 0;
        RefreshHudSettings();
        UpdateGameHud(Environment.TickCount64);
    }

    private void EndLootHudEdit()
    {
        editingLootHud = false;
        foreach (var slot in Slots) slot.Channel?.EditLayout(false);
        lootHistoryHud?.DisableInteraction();
        // Saving here persists the layout edits together with any loot-history value forced on
        // when editing began.
        session?.SavePreferences();
        RefreshHudSettings();
        nextHudPoll = 0;
        // If loot history is off, the overlay is hidden once editing ends.
        if (!preferences.GameHud.LootHistory)
            lootHistoryHud?.Conceal();
    }

    private void RefreshHudSettings()
    {
        if (FindName("EditLootOverlay") is Button edit)
            edit.Content = editingLootHud ? AppText.Caption(AppText.CaptionUnit.Done) : AppText.EditLootOverlay;
        if (FindName("LootOverlayEditOnly") is TextBlock note)
        {
            note.Text = AppText.LootOverlayEditOnly;
            note.Visibility = editingLootHud ? Visibility.Visible : Visibility.Collapsed;
        }
        if (FindName("GameHudOnlyTargetedItems") is CheckBox onlyTargeted)
            onlyTargeted.IsEnabled = preferences.GameHud.LootHistory;
        if (FindName("GameHudLootSounds") is CheckBox sounds)
            sounds.IsEnabled = preferences.GameHud.LootHistory;
        if (FindName("GameHudVolume") is Slider volume)
            volume.IsEnabled = preferences.GameHud.LootHistory && preferences.GameHud.UniqueLootSounds;
        if (FindName("GameHudVolumeLabel") is TextBlock label)
            label.Text = $"{preferences.GameHud.LootSoundVolume:0%}";
    }

    private void CloseGameHud()
    {
        activePlayerTag?.Close();
        lootHistoryHud?.Close();
        // The HUD fields are nulled so later null-conditional calls do nothing. Each channel's
        // loot concealment is then written as false.
        lootNotificationAudio.Dispose();
        activePlayerTag = null;
        lootHistoryHud = null;
        foreach (var player in Slots) player.Channel?.Loot.WriteConcealment(false);
    }

    private void WarpAfterRespawn_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready)
            return;
        preferences.WarpAfterRespawn = WarpAfterRespawnEnabled.IsChecked == true;
        // Turning the option off stops each warp owned by auto-revive, resets those slots' privacy
        // state, and clears the three revive tracking collections.
        if (!preferences.WarpAfterRespawn)
        {
            foreach (var number in autoReviveWarpOwned.ToArray())
            {
                if (warps.TryGetValue(number, out var state)) state.Stop();
                Slots.FirstOrDefault(slot => slot.Number == number)?.Channel?.Privacy.Reset();
            }
            autoReviveWarpOwned.Clear();
            reviveWarp.Clear();
            seenDead.Clear();
        }
        session?.SavePreferences();
    }

    private void InitializeFocusUi()
    {
        DirectControllerFocusEnabled.IsChecked = preferences.DirectControllerFocus;
        WrapFocusNext.IsChecked = preferences.WrapFocusNext;
        WrapFocusPrevious.IsChecked = preferences.WrapFocusPrevious;
        // The gap is clamped to 0–100 for display only, so a stored 150 shows as "100".
        FollowerGap.Text = Math.Clamp(preferences.FollowerWindowGap, 0, 100).ToString();
        RefreshFocusBindingLabels();
        RefreshFocusDisplays();
    }

    private void StartFocusInput()
    {
        // No focus-cycle input is installed in preview mode.
        if (preview)
            return;
        // The input hook takes the dispatcher, a context factory and a callback whose task is
        // discarded, like `FocusSlot`.
        focusCycleInput = new(Dispatcher, FocusContext, target => _ = ChangeFocusAsync(target), focusCycling);
        focusCycleInput.Install();
    }

    private FocusCycleContext FocusContext() => BuildFocusContext(false, true);

    private async Task ChangeFocusAsync(int number)
    {
        // Focus changes are ignored during key capture, matching the hot-key handling in
        // `Message`.
        if (focusCapture is not null || capturingWarpKey)
            return;
        var direction = RelativeFocusDirection(number);
        // For a relative change (nonzero direction), automatic loot retreats before the switch. It
        // resumes in that direction only if the target slot's loot channel is ready afterwards. A
        // direct slot number leaves automatic loot untouched.
        if (direction is not 0 && preferences.AutomaticLoot)
            automaticLoot.Retreat();
        var result = ClientFocusOrchestrator.ChangeTarget(BuildFocusContext(), number);
        // The focus switch itself runs only if the orchestrator reports that it started.
        if (result.Started)
            await ChangeFocusCoreAsync(number);
        if (direction is not 0 && preferences.AutomaticLoot
            && Slots.FirstOrDefault(slot => slot.Number == number)?.Channel?.Loot.Ready(Environment.TickCount64) == true)
            automaticLoot.Resume(direction);
    }

    private void FocusOptions_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.DirectControllerFocus = DirectControllerFocusEnabled.IsChecked == true;
        preferences.WrapFocusNext = WrapFocusNext.IsChecked == true;
        preferences.WrapFocusPrevious = WrapFocusPrevious.IsChecked == true;
        session?.SavePreferences();
        // The focus-cycle hook is checked after saving, so it is present under the new wrap and
        // direct-focus settings.
        focusCycleInput?.EnsureInstalled();
    }
}
