/*
 * Hosts borderless, transparent WPF windows that sit over a game window and are placed in screen
 * pixels. Subclasses call TryGameArea to read the game's client rectangle and DPI scale, then call
 * Display with a position, size and opacity; zero opacity hides the window through Conceal. The
 * handle is captured in SourceInitialized, and the owner, interactivity and placement are only
 * rewritten when they change. Outside interactive mode the window is click-through at both the
 * style and the hit-test level, and once OnClosed runs, Display and Conceal do nothing.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Bootstrap;
using Brushes = System.Windows.Media.Brushes;

namespace LastEpochMultiPilot;

// Base for borderless transparent HUD windows bound to a game process. Each subclass owns its own
// size details but the tap protection, target tracking and interactivity profile live here.
internal abstract class GameHudWindow : Window
{
    /// <summary>
    /// Win32 values: GWL_EXSTYLE selects the extended style, 0x0084 is WM_NCHITTEST, and the SWP
    /// flags move and size the window without touching z-order or activating it.
    /// </summary>
    private const int GWL_EXSTYLE = -20;
    private const int HitTest = 0x0084;
    private const uint SWP_NOZORDER = 0x0004;
    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_NOOWNERZORDER = 0x0200;

    /// <summary>
    /// Zero until SourceInitialized captures the HWND; owner, editing and placement cache what was
    /// last applied, so Display only calls Win32 when something changes.
    /// </summary>
    private nint handle;
    private nint owner;
    private HwndSource? source;
    private bool editing;
    private (int X, int Y, int Width, int Height) placement;

    internal bool WasClosed { get; private set; }
    /// <summary>
    /// Returns 1 before the handle exists; otherwise it is window DPI over 96, with Max guarding a
    /// zero DPI, so 144 DPI gives 1.5.
    /// </summary>
    protected double ContentPixelScale =>
        handle == IntPtr.Zero ? 1 : Math.Max(1u, GetDpiForWindow(handle)) / 96.0;

    protected GameHudWindow()
    {
        WindowStyle = WindowStyle.None;
        AllowsTransparency = true;
        Background = Brushes.Transparent;
        ShowInTaskbar = false;
        ShowActivated = false;
        Focusable = false;
        ResizeMode = ResizeMode.NoResize;
        Width = Height = 1;
        SourceInitialized += (_, _) =>
        {
            handle = new WindowInteropHelper(this).Handle;
            source = HwndSource.FromHwnd(handle);
            source?.AddHook(Message);
            if (source is not null)
            {
                source.DpiChanged += SourceDpiChanged;
            }
            // Reapplies the mode recorded before the handle existed, because SetInteraction skips
            // the style work while the handle is zero.
            SetInteraction(editing);
        };
    }

    // Resolve the game's client area into screen coordinates and its DPI scale. Returns false for
    // hidden, minimised, or absent windows so subclasses can stop drawing.
    internal static bool TryGameArea(nint game, out ScreenArea area)
    {
        area = default;
        if (game == IntPtr.Zero || !IsWindowVisible(game) || IsIconic(game) ||
            !GetClientRect(game, out NativeRect rect))
        {
            return false;
        }

        // Converting the client origin (0,0) yields the top-left corner of the client area in
        // screen coordinates.
        NativePoint origin = default;
        if (!ClientToScreen(game, ref origin) || rect.Width < 1 || rect.Height < 1)
        {
            return false;
        }

        area = new ScreenArea(origin.X, origin.Y, rect.Width, rect.Height,
            Math.Max(1u, GetDpiForWindow(game)) / 96.0);
        return true;
    }

    protected void Display(nint game, int x, int y, int width, int height, double opacity,
        bool interactive = false)
    {
        if (WasClosed)
        {
            return;
        }
        if (opacity <= 0)
        {
            Conceal();
            return;
        }
        Opacity = Math.Clamp(opacity, 0, 1);
        if (owner != game)
        {
            owner = game;
            new WindowInteropHelper(this).Owner = game;
        }
        if (editing != interactive)
        {
            SetInteraction(interactive);
        }
        if (handle == IntPtr.Zero)
        {
            // EnsureHandle creates the HWND and raises SourceInitialized, which fills handle
            // before SetWindowPos uses it.
            new WindowInteropHelper(this).EnsureHandle();
        }
        // Width and height are at least 1 pixel, so the first call always differs from the
        // all-zero default placement.
        var place = (X: x, Y: y, Width: Math.Max(1, width), Height: Math.Max(1, height));
        if (placement != place)
        {
            placement = place;
            SetWindowPos(handle, IntPtr.Zero, place.X, place.Y, place.Width, place.Height,
                SWP_NOZORDER | SWP_NOACTIVATE | SWP_NOOWNERZORDER);
        }
        if (!IsVisible)
        {
            Show();
        }
        // Called on every Display, not just on changes, with the current interactivity.
        GameTap.Protect(handle, interactive);
        if (source is not null)
        {
            double dpi = GetDpiForWindow(handle) / 96.0;
            GameTap.ApplyDpi(source, Content as FrameworkElement, dpi, dpi);
        }
    }

    private void SetInteraction(bool interactive)
    {
        editing = interactive;
        IsHitTestVisible = interactive;
        if (handle == IntPtr.Zero)
        {
            return;
        }
        const int Tool = 0x00000080;
        const int NoAct = 0x08000000;
        // Tool (WS_EX_TOOLWINDOW) keeps the HUD out of the taskbar and Alt+Tab; both flags are
        // ORed in on every call.
        long style = GetWindowLongPtrW(handle, GWL_EXSTYLE).ToInt64() | NoAct | Tool;
        // NoActivate stays set in both modes so clicking the controls cannot steal focus from the
        // watched game.
        style = interactive ? style & ~GameTap.WS_EX_TRANSPARENT : style | GameTap.WS_EX_TRANSPARENT;
        SetWindowLongPtrW(handle, GWL_EXSTYLE, new IntPtr(style));
        GameTap.Protect(handle, interactive);
    }

    private nint Message(nint window, int message, nint wParam, nint lParam, ref bool handled)
    {
        // GameTap gets the first say over mouse activation; only messages it leaves unhandled
        // reach the hit-test check.
        nint result = GameTap.MouseActivateMessage(message, lParam, ref handled);
        if (handled)
        {
            return result;
        }
        if (message == HitTest && !editing)
        {
            handled = true;
            return new IntPtr(-1); // HTTRANSPARENT over the entire HWND
        }
        return IntPtr.Zero;
    }

    private void SourceDpiChanged(object sender, HwndDpiChangedEventArgs e) =>
        GameTap.ApplyDpi((HwndSource)sender, e, Content as FrameworkElement);

    internal void DisableInteraction() => SetInteraction(false);

    /// <summary>
    /// Drops interactivity even when the window is already hidden, so a later Display starts
    /// click-through unless it asks otherwise.
    /// </summary>
    internal void Conceal()
    {
        if (WasClosed)
        {
            return;
        }
        SetInteraction(false);
        if (IsVisible)
        {
            Hide();
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        // Set first so that Display and Conceal ignore calls on a closed window; the hook and DPI
        // handler are then detached.
        WasClosed = true;
        source?.RemoveHook(Message);
        if (source is not null)
        {
            source.DpiChanged -= SourceDpiChanged;
        }
        base.OnClosed(e);
    }

    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool GetClientRect(nint window, out NativeRect rect);
    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool ClientToScreen(nint window, ref NativePoint point);
    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool IsWindowVisible(nint window);
    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool IsIconic(nint window);
    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern uint GetDpiForWindow(nint window);
    [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern nint GetWindowLongPtrW(nint window, int index);
    [System.Runtime.InteropServices.DllImport("user32.dll")] internal static extern nint SetWindowLongPtrW(nint window, int index, nint value);
    [System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool SetWindowPos(nint window, nint after, int x, int y, int width, int height, uint flags);

    /// <summary>
    /// GetClientRect fills a RECT whose left and top are zero, so the last two fields hold the
    /// client width and height.
    /// </summary>
    private struct NativeRect { public int Left, Top, Width, Height; }
    private struct NativePoint { public int X, Y; }
}
