using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace LastEpochMultiPilot;

public partial class MainWindow
{
    private bool following;
    private bool attached;
    private bool capturingWarpKey;
    /// <summary>
    /// Test pulses per slot number: the movement to send and the tick until which it is held.
    /// </summary>
    private Dictionary<int, (Vector2, long)> tests = new();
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
    private HashSet<int> reviveWarp = new();
    private HashSet<int> seenDead = new();

    /// <summary>
    /// Slot 1 leads, so its client is the one the others mirror.
    /// </summary>
    private ClientSlot? MirrorServer => Slots.FirstOrDefault(slot => slot.Number == 1);

    /// <summary>
    /// Mirrored actions, controller focus and the physical controller all drive the clients
    /// through controllers.
    /// </summary>
    private bool NeedsControllerAccess => preferences.MirrorActions || preferences.ControllerSmartFocus || preferences.PhysicalController;

    private void CancelWarps()
    {
        foreach (var warp in warps.Values) warp.Stop();
        warps.Clear();
        autoReviveWarpOwned.Clear();
    }

    /// <summary>
    /// Warps and pending pulses stop first, then every channel is closed and dropped from its slot.
    /// </summary>
    private void ShutdownChannels()
    {
        CancelWarps();
        tests.Clear();
        interactPulses.Clear();
        foreach (var slot in Slots)
        {
            slot.Channel?.Dispose();
            slot.Channel = null!;
        }
        attached = false;
    }

    private Task RestartControllers()
    {
        throw new NotImplementedException();
    }

    private void ReleaseAutomaticMirror()
    {
        throw new NotImplementedException();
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
        if (!capturingWarpKey) return;
        throw new NotImplementedException();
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
}
