using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Bootstrap;

/// <summary>
/// Gives every window of the program the icon embedded in its own executable.
/// </summary>
public static class WindowIconBinder
{
    /// <summary>
    /// Loaded once: an executable without an icon is not searched again for each window.
    /// </summary>
    private static readonly Lazy<ImageSource?> icon = new(LoadIcon);

    public static void RegisterIcon()
    {
        EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        // A window that chose its own icon keeps it.
        if (sender is Window { Icon: null } window && icon.Value is not null)
            window.Icon = icon.Value;
    }

    private static ImageSource? LoadIcon()
    {
        // ExtractIcon returns 0 when the file has no icon and 1 when it is not an executable.
        nint handle = ExtractIcon(nint.Zero, Environment.ProcessPath ?? string.Empty, 0);
        if (handle <= 1)
            return null;
        try
        {
            BitmapSource image = Imaging.CreateBitmapSourceFromHIcon(handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            image.Freeze();
            return image;
        }
        finally
        {
            DestroyIcon(handle);
        }
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern nint ExtractIcon(nint hInst, string exeFileName, uint iconIndex);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DestroyIcon(nint hIcon);
}
