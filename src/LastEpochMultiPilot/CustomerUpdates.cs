using Velopack;

namespace LastEpochMultiPilot;

/// <summary>
/// Velopack updates from CustomerBuild.UpdatesUrl. CheckAndDownloadAsync checks and downloads;
/// ApplyPendingUpdate applies the downloaded release, from the update button or, with automatic
/// updates on, when the panel closes.
/// </summary>
internal sealed class CustomerUpdates
{
    private readonly UpdateManager manager = new(CustomerBuild.UpdatesUrl);
    private VelopackAsset? pending;

    public bool Ready => pending is not null;

    public string Message { get; private set; } = "";

    public async Task CheckAndDownloadAsync(bool installOnClose)
    {
        // A copy that was not installed by Velopack (for example a build run from source) cannot
        // update itself.
        if (!manager.IsInstalled)
        {
            Message = "Updates are available only in the installed app.";
            return;
        }

        var update = await manager.CheckForUpdatesAsync();
        if (update is null)
        {
            Message = "This is the latest version.";
            return;
        }

        await manager.DownloadUpdatesAsync(update);
        pending = update.TargetFullRelease;
        Message = $"Version {pending.Version} is ready and installs "
            + (installOnClose ? "when the app closes." : "with the update button.");
    }

    /// <summary>
    /// Starts Velopack's updater, which waits for this process to exit, applies the release and,
    /// when asked, starts the panel again. The release is handed over once.
    /// </summary>
    public void ApplyPendingUpdate(bool restart = true)
    {
        if (pending is not null)
        {
            manager.WaitExitThenApplyUpdates(pending, silent: false, restart: restart);
            pending = null;
        }
    }
}
