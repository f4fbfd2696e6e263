using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace LastEpochMultiPilot;

/// <summary>
/// Keeps HUD windows out of the game's way: never activated, out of Alt+Tab, click-through unless
/// editing, left out of screen capture, and drawn at the DPI of the monitor they sit on.
/// </summary>
internal static class GameTap
{
    private const int GWL_EXSTYLE = -20;
    internal const long WS_EX_TRANSPARENT = 0x20;
    private const long WS_EX_TOOLWINDOW = 0x80;
    private const long WS_EX_LAYERED = 0x80000;
    private const long WS_EX_NOACTIVATE = 0x08000000;
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int MA_NOACTIVATE = 3;
    private const uint WDA_EXCLUDEFROMCAPTURE = 0x11;

    /// <summary>
    /// Showing a window can reset its extended styles, so they are checked on every call and
    /// written only when they differ.
    /// </summary>
    internal static void Protect(nint hwnd, bool interactive)
    {
        long current = GameHudWindow.GetWindowLongPtrW(hwnd, GWL_EXSTYLE).ToInt64();
        long style = current | WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW;
        style = interactive ? style & ~WS_EX_TRANSPARENT : style | WS_EX_TRANSPARENT | WS_EX_LAYERED;
        if (style != current)
        {
            GameHudWindow.SetWindowLongPtrW(hwnd, GWL_EXSTYLE, new IntPtr(style));
        }
        if (GetWindowDisplayAffinity(hwnd, out uint affinity) && affinity != WDA_EXCLUDEFROMCAPTURE)
        {
            SetWindowDisplayAffinity(hwnd, WDA_EXCLUDEFROMCAPTURE);
        }
    }

    /// <summary>
    /// WPF draws at the DPI its root reports. When that differs from the window's own DPI, the
    /// content is scaled by the difference so it keeps its size on the game's monitor.
    /// </summary>
    internal static void ApplyDpi(HwndSource source, FrameworkElement? root, double scaleX, double scaleY)
    {
        Matrix device = source.CompositionTarget.TransformToDevice;
        Scale(root!, scaleX / device.M11, scaleY / device.M22);
    }

    /// <summary>
    /// WPF adopts the new DPI only after the DpiChanged handlers return, so the new DPI is applied
    /// once it has; unless a handler kept WPF at the old DPI, no correction remains.
    /// </summary>
    internal static void ApplyDpi(HwndSource source, HwndDpiChangedEventArgs e, FrameworkElement? root) =>
        source.Dispatcher.InvokeAsync(() => ApplyDpi(source, root, e.NewDpi.DpiScaleX, e.NewDpi.DpiScaleY));

    /// <summary>
    /// Answers WM_MOUSEACTIVATE with MA_NOACTIVATE, so a click on the HUD never takes focus from
    /// the game. Other messages are left unhandled.
    /// </summary>
    internal static nint MouseActivateMessage(int msg, nint lParam, ref bool handled)
    {
        if (msg != WM_MOUSEACTIVATE)
        {
            return IntPtr.Zero;
        }
        handled = true;
        return new IntPtr(MA_NOACTIVATE);
    }

    private static void Scale(FrameworkElement root, double x, double y)
    {
        bool identity = Math.Abs(x - 1) < 0.001 && Math.Abs(y - 1) < 0.001;
        if (root.LayoutTransform is ScaleTransform current && current.ScaleX == x && current.ScaleY == y
            || identity && root.LayoutTransform.Value.IsIdentity)
        {
            return;
        }
        root.LayoutTransform = identity ? Transform.Identity : new ScaleTransform(x, y);
    }

    [DllImport("user32.dll")] private static extern bool GetWindowDisplayAffinity(nint window, out uint affinity);
    [DllImport("user32.dll")] private static extern bool SetWindowDisplayAffinity(nint window, uint affinity);
}
