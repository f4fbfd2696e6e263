using System.Diagnostics;
using System.Text.Json;

namespace LastEpochMultiPilot;

/// <summary>
/// Tells the panel whether the game it drives was installed or updated since the panel started,
/// so that it restarts to pick it up. It only looks; it installs nothing.
/// </summary>
public static class InstallDetector
{
    /// <summary>
    /// True when a restart is needed: the game named in the remembered install paths was written
    /// after this process started. The panel then closes and starts again.
    /// </summary>
    public static Task<bool> IsGameUpdatedSinceStartAsync() => Task.Run(() =>
    {
        var file = Path.Combine(SessionHost.DefaultDataRoot, InstallPaths.FileName);
        if (!File.Exists(file)) return false;
        using var paths = JsonDocument.Parse(File.ReadAllText(file));
        var gamePath = paths.RootElement.TryGetProperty("GamePath", out var value) ? value.GetString() : null;
        using var panel = Process.GetCurrentProcess();
        return File.Exists(gamePath) && File.GetLastWriteTime(gamePath) > panel.StartTime;
    });
}
