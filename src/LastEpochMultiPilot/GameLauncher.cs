using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Microsoft.Win32;

namespace LastEpochMultiPilot;

/// <summary>
/// Starts and closes Steam and the game clients. Both the panel's buttons and SessionHost use it.
/// </summary>
internal static class GameLauncher
{
    private const uint ProcessQueryLimitedInformation = 0x1000;
    private const uint Synchronize = 0x00100000;

    private static DispatcherTimer? accountTracking;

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
    /// Starts one game per profile, naming the Steam account stored for it in SteamUser, and
    /// returns the launcher pids in profile order. Every launch passes here, so the license is
    /// checked here. The launcher is cmd, whose start makes the game its child (see
    /// GameProcessLocator); cmd exits once the game runs.
    /// </summary>
    public static int[] LaunchEpoch(string gamePath, GameProfile[] profiles, Dictionary<string, string> accounts)
    {
        CustomerLicense.ThrowIfNotAllowed();
        return profiles.Select(profile =>
        {
            Directory.CreateDirectory(profile.ProfilePath);
            // Unity writes its player log where -logFile points, so each client logs into its own
            // profile.
            var start = new ProcessStartInfo("cmd.exe", $"/c start \"\" \"{gamePath}\" -logFile \"{profile.LogPath}\"")
                { WorkingDirectory = Path.GetDirectoryName(gamePath)!, UseShellExecute = false, CreateNoWindow = true };
            // Steam names the signed-in account to the games it starts in SteamUser; a client
            // started here gets its profile's account the same way.
            if (accounts.GetValueOrDefault(profile.Key) is { Length: > 0 } account)
                start.Environment["SteamUser"] = account;
            using var process = Process.Start(start)!;
            return process.Id;
        }).ToArray();
    }

    /// <summary>
    /// Zero when the process cannot be opened. The handle can be queried and waited on.
    /// </summary>
    public static nint OpenProcess(int pid) => Bootstrap.NativeWindows.OpenProcess(ProcessQueryLimitedInformation | Synchronize, false, pid);

    public static void TrackProfileAccounts(Dictionary<string, string> accounts, IEnumerable<(string Key, string ProfilePath)> profiles) =>
        TrackProfileAccounts(accounts, profiles, SteamAccount());

    /// <summary>
    /// A profile whose client has run (its log exists) and that has no account yet takes the
    /// account Steam is signed in with, and keeps it for its later launches.
    /// </summary>
    internal static void TrackProfileAccounts(Dictionary<string, string> accounts, IEnumerable<(string Key, string ProfilePath)> profiles, string? signedIn)
    {
        if (string.IsNullOrEmpty(signedIn))
            return;
        foreach (var (key, profilePath) in profiles)
        {
            if (string.IsNullOrEmpty(accounts.GetValueOrDefault(key)) && File.Exists(new GameProfile(profilePath).LogPath))
                accounts[key] = signedIn;
        }
    }

    /// <summary>
    /// Tracks the accounts every 5 seconds on the calling (window) thread, which owns the slots
    /// that profiles reads, until StopProfileAccountTracking.
    /// </summary>
    public static void StartProfileAccountTracking(Dictionary<string, string> accounts, IEnumerable<(string Key, string ProfilePath)> profiles)
    {
        StopProfileAccountTracking();
        accountTracking = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        void Track()
        {
            // An exception must not escape the DispatcherTimer or the caller; the next tick tries
            // again.
            try
            {
                TrackProfileAccounts(accounts, profiles);
            }
            catch (Exception ex)
            {
                CustomerLicense.LogError("account-tracking-failed", ex);
            }
        }
        accountTracking.Tick += (_, _) => Track();
        accountTracking.Start();
        Track();
    }

    public static void StopProfileAccountTracking()
    {
        accountTracking?.Stop();
        accountTracking = null;
    }

    /// <summary>
    /// The account Steam is signed in with, or null. Steam keeps the signed-in user's id under
    /// ActiveProcess (zero when nobody is signed in) and the account it signs in with in
    /// AutoLoginUser.
    /// </summary>
    public static string? SteamAccount()
    {
        using var steam = Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam");
        using var active = steam?.OpenSubKey("ActiveProcess");
        return active?.GetValue("ActiveUser") is int user && user != 0 ? steam!.GetValue("AutoLoginUser") as string : null;
    }

    public static void CloseProcess(int pid)
    {
        try
        {
            using var process = Process.GetProcessById(pid);
            process.Kill();
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException or System.ComponentModel.Win32Exception)
        {
            // The process has already exited, or cannot be ended; the others are still closed.
        }
    }

    /// <summary>
    /// Closes every process started from the game's executable name.
    /// </summary>
    public static void CloseLastEpochGames(string gamePath)
    {
        foreach (var pid in RunningGames(gamePath))
        {
            CloseProcess(pid);
        }
    }

    /// <summary>
    /// The pids of every process started from the game's executable name.
    /// </summary>
    public static int[] RunningGames(string gamePath) => ProcessIds(Path.GetFileNameWithoutExtension(gamePath));

    /// <summary>
    /// Zero when Steam is not running.
    /// </summary>
    public static int SteamProcessId() => ProcessIds("steam").FirstOrDefault();

    public static bool SteamRunning() => SteamProcessId() > 0;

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

    private static int[] ProcessIds(string name)
    {
        var processes = Process.GetProcessesByName(name);
        var ids = processes.Select(process => process.Id).ToArray();
        foreach (var process in processes)
        {
            process.Dispose();
        }

        return ids;
    }
}

/// <summary>
/// One client's own folder (ClientSlot.ProfilePath), named after its slot Key: its account in
/// Preferences.Accounts is found under that name, and the client writes its log there.
/// </summary>
internal sealed record GameProfile(string ProfilePath)
{
    public string Key => Path.GetFileName(ProfilePath);

    public string LogPath => Path.Combine(ProfilePath, "client.log");
}

internal static class GameProcessLocator
{
    private const uint SnapProcess = 0x2;

    /// <summary>
    /// Waits for the game process that the launcher with this pid starts, and returns its pid, or
    /// zero when none appears within the timeout. A toolhelp snapshot of all processes, taken
    /// every 250 ms, names each one's parent.
    /// </summary>
    public static int WaitForLauncherChild(int launcherPid, TimeSpan timeout)
    {
        var deadline = Environment.TickCount64 + (long)timeout.TotalMilliseconds;
        while (true)
        {
            var child = FindChild(launcherPid);
            if (child > 0 || Environment.TickCount64 >= deadline)
                return child;
            Thread.Sleep(250);
        }
    }

    private static int FindChild(int parentPid)
    {
        var snapshot = CreateToolhelp32Snapshot(SnapProcess, 0);
        if (snapshot == -1)
            return 0;
        try
        {
            var entry = new ProcessEntry { Size = (uint)Marshal.SizeOf<ProcessEntry>() };
            var processes = new List<(uint, uint, string)>();
            for (var more = Process32First(snapshot, ref entry); more; more = Process32Next(snapshot, ref entry))
                processes.Add((entry.ProcessId, entry.ParentProcessId, entry.ExeFile));
            return ChildOf(parentPid, processes);
        }
        finally
        {
            Bootstrap.NativeWindows.CloseHandle(snapshot);
        }
    }

    /// <summary>
    /// The first child of the launcher in (pid, parent pid, file) entries, or zero. The console
    /// host that Windows gives the launcher is its child too, but is not the game.
    /// </summary>
    internal static int ChildOf(int parentPid, IEnumerable<(uint Pid, uint Parent, string File)> processes) =>
        (int)processes.FirstOrDefault(process => process.Parent == parentPid
            && !process.File.Equals("conhost.exe", StringComparison.OrdinalIgnoreCase)).Pid;

    /// <summary>
    /// PROCESSENTRY32W.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ProcessEntry
    {
        public uint Size;
        public uint Usage;
        public uint ProcessId;
        public nint DefaultHeapId;
        public uint ModuleId;
        public uint Threads;
        public uint ParentProcessId;
        public int PriorityBase;
        public uint Flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ExeFile;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern nint CreateToolhelp32Snapshot(uint flags, int processId);

    [DllImport("kernel32.dll", EntryPoint = "Process32FirstW", CharSet = CharSet.Unicode)]
    private static extern bool Process32First(nint snapshot, ref ProcessEntry entry);

    [DllImport("kernel32.dll", EntryPoint = "Process32NextW", CharSet = CharSet.Unicode)]
    private static extern bool Process32Next(nint snapshot, ref ProcessEntry entry);
}
