using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LastEpochMultiPilot;

/// <summary>
/// Starts and closes Steam and the game clients. Both the panel's buttons and SessionHost use it.
/// </summary>
internal static class GameLauncher
{
    private const uint ProcessQueryLimitedInformation = 0x1000;
    private const uint Synchronize = 0x00100000;

    public static bool OpenSteam(string steamPath)
    {
        if (!File.Exists(steamPath))
        {
            return false;
        }

        Process.Start(new ProcessStartInfo(steamPath) { UseShellExecute = true })?.Dispose();
        return true;
    }

    /// <summary>
    /// Starts one game per profile, signed in with the Steam account stored for it, and returns
    /// the launcher pids in profile order.
    /// </summary>
    public static int[] LaunchEpoch(string gamePath, GameProfile[] profiles, Dictionary<string, string> accounts) => throw new NotImplementedException();

    /// <summary>
    /// Zero when the process cannot be opened. The handle can be queried and waited on.
    /// </summary>
    public static nint OpenProcess(int pid) => OpenProcess(ProcessQueryLimitedInformation | Synchronize, false, pid);

    public static void TrackProfileAccounts(Dictionary<string, string> accounts, IEnumerable<(string Key, string ProfilePath)> profiles) => throw new NotImplementedException();

    public static void StartProfileAccountTracking(Dictionary<string, string> accounts, IEnumerable<(string Key, string ProfilePath)> profiles) => throw new NotImplementedException();

    public static void StopProfileAccountTracking() => throw new NotImplementedException();

    public static void CloseProcess(int pid)
    {
        try
        {
            using var process = Process.GetProcessById(pid);
            process.Kill();
        }
        catch (ArgumentException)
        {
            // The process has already exited.
        }
    }

    /// <summary>
    /// Closes every process started from the game's executable name.
    /// </summary>
    public static void CloseLastEpochGames(string gamePath)
    {
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(gamePath)))
        {
            using (process)
            {
                process.Kill();
            }
        }
    }

    public static bool SteamRunning()
    {
        var processes = Process.GetProcessesByName("steam");
        foreach (var process in processes)
        {
            process.Dispose();
        }

        return processes.Length > 0;
    }

    /// <summary>
    /// Closes Steam, waits up to waitSteps times 100 ms for it to exit, then opens it again.
    /// </summary>
    public static void RestartSteam(string steamPath, int waitSteps)
    {
        foreach (var process in Process.GetProcessesByName("steam"))
        {
            using (process)
            {
                process.Kill(true);
            }
        }

        for (var step = 0; step < waitSteps && SteamRunning(); step++)
        {
            Thread.Sleep(100);
        }

        OpenSteam(steamPath);
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern nint OpenProcess(uint access, bool inheritHandle, int processId);
}

internal sealed record GameProfile(string ProfilePath);

internal static class GameProcessLocator
{
    /// <summary>
    /// Waits for the game process that the launcher with this pid starts, and returns its pid, or
    /// zero when none appears within the timeout.
    /// </summary>
    public static int WaitForLauncherChild(int launcherPid, TimeSpan timeout) => throw new NotImplementedException();
}
