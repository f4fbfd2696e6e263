/*
 * Starts the program with at most one visible panel per Windows user, tracked by a named mutex
 * whose name ends with the user's security identifier. A second start brings the running panel's
 * window forward and quits. With the hidden-panel flag, no mutex is used; the panel or onboarding
 * window is laid out off-screen, saved as a PNG beside the executable, and closed. On exit the
 * mutex is released before an optional relaunch, and the new process waits for it at startup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using LookupData = Resources.LookupData;

namespace LastEpochMultiPilot;

public partial class App : Application
{
    /// <summary>
    /// Non-null after startup only when this process owns the mutex, so exit code can release it
    /// without further checks.
    /// </summary>
    private Mutex? panelLease;

    /// <summary>
    /// Read at exit; when set, a fresh copy of the executable is started after the mutex is
    /// released.
    /// </summary>
    public static bool RestartRequested { get; set; }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        global::Bootstrap.WindowIconBinder.RegisterIcon();
        var hiddenPanel = e.Args.Contains(LookupData.D());
        if (!hiddenPanel)
        {
            var createdNew = false;
            try
            {
                // The name joins a fixed prefix with the user's SID, so each Windows account has
                // its own single panel.
                panelLease = new Mutex(true, LookupData.d() + WindowsIdentity.GetCurrent().User!.Value, out createdNew);
            }
            catch (UnauthorizedAccessException)
            {
                // A normal start cannot open an elevated panel's lease: that panel is running.
            }
            // A panel that closes for an elevated restart still holds the lease for a moment, so
            // a start waits briefly for it; an abandoned lease is owned all the same.
            try
            {
                // Short-circuits: a newly created mutex skips the wait, and a null lease counts as
                // not owned.
                createdNew = createdNew || panelLease?.WaitOne(TimeSpan.FromSeconds(3)) == true;
            }
            catch (AbandonedMutexException)
            {
                createdNew = true;
            }
            if (!createdNew)
            {
                // The process name also matches this process, so the current id is excluded.
                var existing = Process.GetProcessesByName(LookupData.E()).FirstOrDefault(process => process.Id != Environment.ProcessId);
                if (existing is not null)
                {
                    try
                    {
                        // Activation failures are ignored, because this start shuts down either
                        // way.
                        global::Bootstrap.NativeWindows.ActivateWindow(existing.Id, false);
                    }
                    catch
                    {
                    }
                }

                // Not owned here, so it is disposed without ReleaseMutex and cleared so OnExit
                // skips it.
                panelLease?.Dispose();
                panelLease = null;
                Shutdown();
                return;
            }
        }

        var diagnostics = e.Args.Contains(LookupData.e());
        // A dedicated flag gives -1; otherwise the text after the first 14 characters of the
        // matching argument is parsed, so a suffix of 2 gives 2, and a missing or non-numeric
        // value gives 0.
        var standbySlot = e.Args.Contains(LookupData.F())
            ? -1
            : int.TryParse(e.Args.FirstOrDefault(arg => arg.StartsWith(LookupData.Ha()))?.Substring(14), out var parsed)
                ? parsed
                : 0;
        var window = new MainWindow(hiddenPanel, diagnostics, standbySlot);
        MainWindow = window;
        if (hiddenPanel && e.Args.Contains(LookupData.f()))
        {
            var onboarding = new GettingStartedWindow
            {
                ShowActivated = false,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = -20000,
                Top = -20000
            };
            // Onboarding becomes the main window and is shown before the panel closes, so the
            // application keeps an open window.
            MainWindow = onboarding;
            onboarding.Show();
            window.Close();
            // Queued on the dispatcher so the window has been shown, then forced through layout
            // before it is measured.
            _ = onboarding.Dispatcher.InvokeAsync(() =>
            {
                onboarding.UpdateLayout();
                // At 96 DPI one device-independent unit maps to one pixel, and the int cast
                // truncates fractional sizes.
                var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)onboarding.ActualWidth, (int)onboarding.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bitmap.Render(onboarding);
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
                using var stream = File.Create(Path.Combine(AppContext.BaseDirectory, LookupData.Hb()));
                encoder.Save(stream);
                onboarding.Close();
            });
            return;
        }
        if (hiddenPanel)
        {
            if (e.Args.Contains(LookupData.G()))
            {
                window.ConfigureAssistPreview();
            }
            if (e.Args.Contains(LookupData.g()))
            {
                window.Width = 780;
                window.Height = 1100;
                window.SetupSection.IsExpanded = false;
                window.LineSettingsSection.IsExpanded = true;
                window.FocusSection.IsExpanded = true;
                window.SetupSection.IsExpanded = true;
                window.FollowSection.IsExpanded = true;
                window.AutoLootSection.IsExpanded = true;
            }
            if (e.Args.Contains(LookupData.H()))
            {
                window.ConfigureAutoLootPreview();
            }
            if (e.Args.Contains(LookupData.h()))
            {
                window.SetupSection.IsExpanded = true;
            }
            if (e.Args.Contains(LookupData.I()))
            {
                // Walks the logical tree recursively so every expander is collapsed before the
                // chosen sections are reopened.
                void CollapsePanels(DependencyObject item)
                {
                    if (item is Expander expander)
                    {
                        expander.IsExpanded = false;
                    }
                    foreach (var child in LogicalTreeHelper.GetChildren(item).OfType<DependencyObject>())
                    {
                        CollapsePanels(child);
                    }
                }

                CollapsePanels(window);
                window.Width = 980;
                window.Height = 1060;
                window.FocusSection.IsExpanded = true;
                window.ArrangeFollowersSection.IsExpanded = true;
                // Selecting index 0 on an empty list is avoided.
                if (window.FollowerDisplay.Items.Count > 0)
                {
                    window.FollowerDisplay.SelectedIndex = 0;
                }
            }
            window.ShowActivated = false;
            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // Placed far off-screen and not activated so rendering does not show or take focus.
            window.Left = -20000;
            window.Top = -20000;
            window.Show();
            _ = window.Dispatcher.InvokeAsync(() =>
            {
                window.UpdateLayout();
                var content = (FrameworkElement)window.Content;
                // The height covers only the content plus its top and bottom margins, not the
                // whole window height; a 1000-unit content with 10-unit margins gives 1020 pixels.
                var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)window.ActualWidth, (int)(content.ActualHeight + content.Margin.Top + content.Margin.Bottom), 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bitmap.Render(window);
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
                using var stream = File.Create(Path.Combine(AppContext.BaseDirectory, LookupData.HB()));
                encoder.Save(stream);
                window.Close();
            });
            return;
        }
        window.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        if (panelLease is not null)
        {
            // Only an owned mutex is stored here, so releasing it cannot throw for lack of
            // ownership.
            panelLease.ReleaseMutex();
            panelLease.Dispose();
        }
        if (RestartRequested)
        {
            var executablePath = Environment.ProcessPath;
            if (executablePath is not null)
            {
                // The mutex is already released, so the new process can take it within its
                // three-second wait.
                Process.Start(new ProcessStartInfo(executablePath) { UseShellExecute = true });
            }
        }
        base.OnExit(e);
    }
}
