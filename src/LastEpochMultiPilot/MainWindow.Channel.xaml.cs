using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Orientation = System.Windows.Controls.Orientation;
using TextBlock = System.Windows.Controls.TextBlock;

namespace LastEpochMultiPilot;

public partial class MainWindow
{
    private bool following;
    private bool attached;
    private bool capturingWarpKey;
    /// <summary>
    /// Test pulses per slot number: the movement to send and the tick until which it is held.
    /// </summary>
    private Dictionary<int, (Vector2, long)> testPulses = new();
    /// <summary>
    /// Interact pulses per slot number, each held until the stored tick.
    /// </summary>
    private Dictionary<int, long> interactPulses = new();
    private Dictionary<int, WarpState> warps = new();
    /// <summary>
    /// Slots whose running warp was started by auto-revive, so turning that option off stops only
    /// those.
    /// </summary>
    private HashSet<int> autoReviveWarpOwned = new();
    /// <summary>
    /// Followers revived after a death, waiting for a living leader to warp to.
    /// </summary>
    private HashSet<int> reviveWarp = new();
    /// <summary>
    /// Followers last seen dead.
    /// </summary>
    private HashSet<int> seenDead = new();
    /// <summary>
    /// Drives every client from its channel, about sixty times a second.
    /// </summary>
    private readonly DispatcherTimer channelPoll = new() { Interval = TimeSpan.FromMilliseconds(16) };
    /// <summary>
    /// The warp key or button was held on the last poll, so holding it starts one warp only.
    /// </summary>
    private bool warpHeld;

    /// <summary>
    /// Slot 1 leads, so its client is the one the others mirror.
    /// </summary>
    private ClientSlot? MirrorServer => Slots.FirstOrDefault(slot => slot.Number == 1);

    /// <summary>
    /// Mirrored actions, controller focus and the physical controller all drive the clients
    /// through controllers.
    /// </summary>
    private bool NeedsControllerAccess => preferences.MirrorActions || preferences.ControllerSmartFocus || preferences.PhysicalController;

    /// <summary>
    /// Gives the line styles their rows and starts the poll, which stops with the window. A preview
    /// drives nothing.
    /// </summary>
    private void InitializeChannels()
    {
        LineStyleRows.ItemTemplate = LineStyleTemplate();
        LineStyleRows.SourceUpdated += LineStyle_Updated;
        if (preview) return;
        channelPoll.Tick += (_, _) =>
        {
            try
            {
                PollChannels(Environment.TickCount64);
            }
            catch (Exception ex)
            {
                SetActivity(ex.Message);
                // A failed tick leaves every client idle, so none keeps the last move it was sent.
                foreach (var slot in Slots)
                {
                    // A channel that fails here too is skipped, so the other clients still go idle.
                    try
                    {
                        NeutralFocusClient(slot);
                    }
                    catch
                    {
                    }
                }
            }
        };
        channelPoll.Start();
        Closed += (_, _) => channelPoll.Stop();
    }

    /// <summary>
    /// Reads every channel, then writes what each client is to do: the leader plays on its own
    /// unless a physical controller drives it; while following, each follower walks toward the
    /// leader, catches up when far, respawns and warps; test and interact pulses go to their slot.
    /// </summary>
    private void PollChannels(long now)
    {
        // Once the license lapses no client is driven; the next adoption (after an activation, a
        // launch or a force close) attaches them again.
        if (!CustomerLicense.AllowsRuntime)
        {
            if (Slots.Any(slot => slot.Channel is not null)) ShutdownChannels();
            RefreshSummaries();
            return;
        }
        var leader = MirrorServer;
        foreach (var slot in Slots)
        {
            if (slot.Channel is not { } channel) continue;
            var world = channel.World;
            (slot.WorldX, slot.WorldZ, slot.Zone, slot.LineState) = (world.X, world.Y, channel.Zone, channel.LineState);
            if (slot != leader && channel.Dead) seenDead.Add(slot.Number);
            else if (seenDead.Remove(slot.Number) && following && preferences.WarpAfterRespawn) reviveWarp.Add(slot.Number);
        }
        // A channel opened since the controllers were last attached gets its controller and
        // mirror role.
        if (Slots.Any(slot => slot.Channel is { ControllerAttached: false })) _ = Guard(RestartControllers);

        var physical = false;
        var stick = Vector2.Zero;
        GamePad pad = default;
        if (leader is not null)
        {
            if (preferences.Slots[0].Controller == ControllerKind.Physical && XInputGetState(preferences.ControllerIndex, out var state) == 0)
                (physical, stick, pad) = (true, new(Thumb(state.ThumbLX), Thumb(state.ThumbLY)), new(state.Buttons, state.LeftTrigger, state.RightTrigger));
            else if (leader.Channel is { } own)
                (stick, pad) = (own.Stick, own.Pad);
            (leader.LastStickX, leader.LastStickY, leader.LastButtons) = (stick.X, stick.Y, pad.Buttons);
        }
        // Keys count only while the leader's game is in front, so typing elsewhere sends nothing.
        Func<int, int, bool> keyHeld = leader is { GamePid: > 0 } && NativeWindows.GetForegroundProcessId() == leader.GamePid
            ? KeyHeld : static (_, _) => false;
        var warpKey = ActionBinding.ParseKeyboard(preferences.WarpKeyboard);
        var warpButton = ActionBinding.ParseButtons(preferences.WarpController);
        var warpPressed = (warpKey.Code != 0 && keyHeld(warpKey.Code, warpKey.Modifiers))
            || (warpButton != 0 && (pad.Buttons & warpButton) == warpButton);
        if (following && leader is not null)
        {
            if (warpPressed && !warpHeld)
                foreach (var slot in Slots.Where(slot => slot != leader && slot.FollowEnabled)) StartWarp(slot, now, false);
            if (leader.Channel is { Dead: false })
                foreach (var number in reviveWarp.ToArray())
                    if (reviveWarp.Remove(number) && Slots.FirstOrDefault(slot => slot.Number == number) is { } revived)
                        StartWarp(revived, now, true);
        }
        warpHeld = warpPressed;
        foreach (var (number, warp) in warps.ToArray())
        {
            var slot = Slots.FirstOrDefault(slot => slot.Number == number);
            if (warp.Token.IsCancellationRequested || now >= warp.Until || slot is null || leader is null
                || (slot.Zone == leader.Zone && FollowRules.Toward(Position(slot), Position(leader), preferences.FollowDistance) == Vector2.Zero))
            {
                warps.Remove(number);
                autoReviveWarpOwned.Remove(number);
            }
        }

        var mirrored = preferences.MirrorClients ? MirrorComposition.Actions(preferences.ActionBindings, pad, keyHeld) : default;
        var colors = new uint[LineStyle.Names.Length];
        foreach (var style in preferences.LineStyles.Where(style => style.Enabled && style.Id >= 0 && style.Id < colors.Length))
        {
            var color = style.DrawingColor;
            colors[style.Id] = (uint)(color.A << 24 | color.R << 16 | color.G << 8 | color.B);
        }
        foreach (var slot in Slots)
        {
            if (slot.Channel is not { } channel) continue;
            var move = Vector2.Zero;
            var idle = true;
            var flags = ChannelFlags.None;
            if (slot == leader)
            {
                if (physical)
                {
                    (move, idle) = (stick, false);
                    channel.WritePad(pad);
                }
            }
            else
            {
                var driven = following && slot.FollowEnabled && leader is not null;
                if (driven && slot.Zone == leader!.Zone)
                {
                    move = FollowRules.Toward(Position(slot), Position(leader), preferences.FollowDistance);
                    idle = false;
                    if (preferences.CatchUpMobility && Vector2.Distance(Position(slot), Position(leader)) > preferences.CatchUpDistance)
                        flags |= ChannelFlags.CatchUp;
                }
                if (following && preferences.AutoRespawn) flags |= ChannelFlags.Respawn;
                if (channel.Mirror == MirrorRole.Client) channel.WritePad(mirrored);
                // Auto transitions warp a follower in another zone to the leader; StartWarp keeps
                // a warp already running, so one starts only once that one has ended.
                if (driven && preferences.AutoTransitions && slot.Zone != leader!.Zone) StartWarp(slot, now, false);
                var warping = leader is not null && warps.ContainsKey(slot.Number);
                channel.WriteWarp(warping ? Position(leader!) : null, warping ? leader!.Zone : 0);
                slot.FollowStatus = !driven ? "Not following." : warping ? "Warping to slot 1."
                    : slot.Zone == leader!.Zone ? "Following." : "In another zone.";
            }
            if (FollowRules.Held(testPulses, slot.Number, now, test => test.Item2, out var pulse)) (move, idle) = (pulse.Item1, false);
            if (FollowRules.Held(interactPulses, slot.Number, now, until => until, out _)) flags |= ChannelFlags.Interact;
            channel.Write(move, idle, preferences.KeepActive, preferences.TargetFps, flags);
            channel.WriteLines(preferences.StatusLines, colors);
            slot.ControllerStatus = !channel.Health.Attached(now) ? AppText.NotConnectedYet
                : !channel.Attached || channel.Polls == 0 ? AppText.IsNotAcceptingChanges
                : slot == leader && physical ? $"Controller {preferences.ControllerIndex + 1}" : "Connected.";
            slot.AssistStatus = preferences.CombatFor(slot.Number).Enabled ? "Combat assist on." : "Combat assist off.";
            slot.FlaskStatus = preferences.FlasksFor(slot.Number).AutoUse ? "Flasks used automatically." : "Flasks used by hand.";
            slot.LootStatus = !preferences.AutomaticLoot ? "Automatic loot off."
                : channel.Loot.Ready(now) ? "Automatic loot ready." : "Automatic loot not ready.";
            slot.RecoveryStatus = channel.Dead ? (flags.HasFlag(ChannelFlags.Respawn) ? "Respawning." : "Dead.")
                : autoReviveWarpOwned.Contains(slot.Number) || reviveWarp.Contains(slot.Number) ? "Warping back after a revive." : "Alive.";
        }
        UpdateHoverAndDeathFocus(now);
        UpdateGameHud(now);
        UpdateBossMonitor(now);
        RefreshSummaries();
    }

    private static Vector2 Position(ClientSlot slot) => new(slot.WorldX, slot.WorldZ);

    /// <summary>
    /// A follower already warping keeps its warp; each warp gives up after 15 seconds.
    /// </summary>
    private void StartWarp(ClientSlot slot, long now, bool revive)
    {
        if (slot.Channel is null || warps.ContainsKey(slot.Number)) return;
        warps[slot.Number] = new WarpState(now + 15000);
        if (revive) autoReviveWarpOwned.Add(slot.Number);
    }

    private void CancelWarps()
    {
        foreach (var warp in warps.Values) warp.Stop();
        warps.Clear();
        autoReviveWarpOwned.Clear();
    }

    /// <summary>
    /// Warps and pending pulses stop first, then every channel is closed and its slot freed, so
    /// AdoptRunningGames can take a game that still runs over again.
    /// </summary>
    private void ShutdownChannels()
    {
        CancelWarps();
        testPulses.Clear();
        interactPulses.Clear();
        foreach (var slot in Slots)
            ReleaseClient(slot);
        attached = false;
    }

    /// <summary>
    /// Writes each open channel its slot's controller (Preferences.Slots), shows whether the
    /// physical controller is there, and sets the mirror up again.
    /// </summary>
    private async Task RestartControllers()
    {
        foreach (var slot in Slots)
            slot.Channel?.WriteController(preferences.Slots[slot.Number - 1].Controller);
        PhysicalStatus.Text = preferences.Slots[0].Controller != ControllerKind.Physical ? string.Empty
            : XInputGetState(preferences.ControllerIndex, out _) == 0 ? $"Controller {preferences.ControllerIndex + 1} found."
            : $"Controller {preferences.ControllerIndex + 1} not found.";
        attached = Slots.Any(slot => slot.Channel is not null);
        await MirrorComposition.Apply(Slots, MirrorServer, preferences.MirrorClients);
    }

    /// <summary>
    /// Lets go of whatever the mirror holds pressed on the clients, so no action stays held once
    /// mirroring is off.
    /// </summary>
    private void ReleaseAutomaticMirror()
    {
        foreach (var slot in Slots.Where(slot => slot != MirrorServer))
            slot.Channel?.WritePad(default);
    }

    private void WarpKey_Click(object sender, RoutedEventArgs e)
    {
        // The next key pressed on the selector becomes the warp key.
        capturingWarpKey = true;
        WarpKeySelector.Content = "…";
        WarpKeySelector.Focus();
    }

    private void WarpKey_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (!capturingWarpKey || !CaptureKey(e, out var binding)) return;
        // Escape ends the capture and keeps the stored key, as does a key that has no name; the key
        // is stored in the text ActionBinding.ParseKeyboard reads.
        if (binding?.ToString() is { Length: > 0 } text)
        {
            preferences.WarpKeyboard = text;
            session?.SavePreferences();
        }
        capturingWarpKey = false;
        WarpKeySelector.Content = preferences.WarpKeyboard;
        RegisterKeys();
    }

    private void WarpKey_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Leaving the selector ends a capture that got no key, and the stored key stays. The
        // hotkeys held back during the capture are registered again.
        if (!capturingWarpKey) return;
        capturingWarpKey = false;
        WarpKeySelector.Content = preferences.WarpKeyboard;
        RegisterKeys();
    }

    private void WarpController_Changed(object sender, SelectionChangedEventArgs e)
    {
        if (!ready) return;
        if (WarpControllerSelector.SelectedValue is string button) preferences.WarpController = button;
        session?.SavePreferences();
    }

    private void CatchUpMobility_Changed(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        preferences.CatchUpMobility = CatchUpMobilityEnabled.IsChecked == true;
        session?.SavePreferences();
    }

    private void CatchUpDistance_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // The label updates even before ready so the initial slider value is shown.
        CatchUpDistanceLabel.Text = $"{e.NewValue:0} m";
        if (!ready) return;
        preferences.CatchUpDistance = (float)e.NewValue;
        session?.SavePreferences();
    }

    /// <summary>
    /// The row's bindings have already written the style; the poll sends it on its next tick.
    /// </summary>
    private void LineStyle_Updated(object? sender, DataTransferEventArgs e)
    {
        if (!ready) return;
        session?.SavePreferences();
    }

    /// <summary>
    /// One row per line style: its switch, its name and its colour, a Palette key.
    /// </summary>
    private static DataTemplate LineStyleTemplate()
    {
        var row = new FrameworkElementFactory(typeof(StackPanel));
        row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
        var enabled = new FrameworkElementFactory(typeof(CheckBox));
        enabled.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(LineStyle.Enabled)) { NotifyOnSourceUpdated = true });
        var name = new FrameworkElementFactory(typeof(TextBlock));
        name.SetBinding(TextBlock.TextProperty, new Binding(nameof(LineStyle.Name)));
        var color = new FrameworkElementFactory(typeof(ComboBox));
        color.SetValue(ItemsControl.ItemsSourceProperty, LineStyle.Palette.Keys);
        color.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(LineStyle.Color)) { NotifyOnSourceUpdated = true });
        row.AppendChild(enabled);
        row.AppendChild(name);
        row.AppendChild(color);
        return new DataTemplate(typeof(LineStyle)) { VisualTree = row };
    }

    /// <summary>
    /// A key with its ModifierKeys flags (Alt 1, Control 2, Shift 4, Windows 8), all held now.
    /// </summary>
    private static bool KeyHeld(int code, int modifiers)
    {
        static bool Down(int key) => FocusCycleHook.IsKeyDownNative(key);
        return Down(code) && ((modifiers & 1) == 0 || Down(0x12)) && ((modifiers & 2) == 0 || Down(0x11))
            && ((modifiers & 4) == 0 || Down(0x10)) && ((modifiers & 8) == 0 || Down(0x5B) || Down(0x5C));
    }

    /// <summary>
    /// A thumb stick axis as -1..1, with XInput's left-stick dead zone.
    /// </summary>
    private static float Thumb(short value) => Math.Abs((int)value) < 7849 ? 0 : Math.Clamp(value / 32767f, -1, 1);

    /// <summary>
    /// XINPUT_STATE: the packet number, then XINPUT_GAMEPAD.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct XInputState
    {
        public uint Packet;
        public ushort Buttons;
        public byte LeftTrigger;
        public byte RightTrigger;
        public short ThumbLX;
        public short ThumbLY;
        public short ThumbRX;
        public short ThumbRY;
    }

    /// <summary>
    /// Returns 0 when the controller at that index (0..3) is connected.
    /// </summary>
    [DllImport("xinput1_4.dll")]
    private static extern int XInputGetState(int userIndex, out XInputState state);
}
