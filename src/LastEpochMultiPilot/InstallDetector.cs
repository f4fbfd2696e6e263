namespace LastEpochMultiPilot;

/// <summary>
/// Tells the panel whether something it depends on was installed since it started, so that it
/// restarts to pick it up.
/// </summary>
public static class InstallDetector
{
    /// <summary>
    /// True when a restart is needed; the panel then closes and starts again.
    /// </summary>
    public static Task<bool> IsGameInstalledAsync() => throw new NotImplementedException();
}
