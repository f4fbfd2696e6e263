using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private DispatcherTimer? customerTimer;
    private DateTimeOffset nextOnlineCheck;
    private DateTimeOffset nextUpdateCheck;
    private bool customerRefreshBusy;
    /// <summary>
    /// The update check that the start or the update button started; the update button stays
    /// disabled until it completes.
    /// </summary>
    private Task? updateCheck;

    /// <summary>
    /// Shows the license state, its plan and the date it holds until in the header. The activate
    /// button is offered only while the license does not allow the program to drive the clients.
    /// </summary>
    private void RefreshLicenseUi()
    {
        var state = CustomerLicense.State;
        LicenseHeader.Children.Clear();
        LicenseHeader.Children.Add(new TextBlock { Text = state.Message, Margin = new Thickness(0, 0, 12, 0) });
        if (state.Valid && state.Plan.Length > 0)
            LicenseHeader.Children.Add(new TextBlock { Text = state.Plan, Margin = new Thickness(0, 0, 12, 0) });
        if (state.Valid && state.ValidUntil is { } validUntil)
            LicenseHeader.Children.Add(new TextBlock { Text = $"{validUntil.ToLocalTime():d}", Margin = new Thickness(0, 0, 12, 0) });
        if (!CustomerLicense.AllowsRuntime)
        {
            var activate = new Button { Content = AppText.ActivateLicense };
            activate.Click += OnActivateClick;
            LicenseHeader.Children.Add(activate);
        }
        RefreshUpdateButtons();
    }

    /// <summary>
    /// The dialog waits for the activation, so a nested frame keeps the dispatcher running until it
    /// ends: the license's awaits, and a validation that holds its gate, resume on this thread. A
    /// refused key throws with the server's message.
    /// </summary>
    private void ActivateLicense(string key)
    {
        var activation = CustomerLicense.ActivateAsync(key);
        if (!activation.IsCompleted)
        {
            var frame = new DispatcherFrame();
            activation.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.PushFrame(frame);
        }
        var result = activation.GetAwaiter().GetResult();
        if (!result.Valid)
            throw new InvalidOperationException(result.Message);
    }

    /// <summary>
    /// The update button (OnUpdateClick) is shown in customer builds and stays disabled while a
    /// check is running.
    /// </summary>
    private void RefreshUpdateButtons()
    {
        updateAction.Visibility = CustomerBuild.IsCustomer ? Visibility.Visible : Visibility.Collapsed;
        updateAction.IsEnabled = updateCheck?.IsCompleted != false;
    }
}
