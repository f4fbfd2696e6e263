using System.Text.Json;
using Resources;

namespace LastEpochMultiPilot;

/// <summary>
/// Owns the data folder and the saved preferences of one panel, and starts Steam and game clients
/// through GameLauncher, the same backend the panel's own launch buttons use.
/// </summary>
internal sealed class SessionHost
{
    internal const string PreferencesFile = "preferences.json";
    internal const string LiveStatusFile = "live-status.json";

    private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

    public SessionHost(Preferences preferences, string dataRoot)
    {
        Preferences = preferences;
        DataRoot = dataRoot;
    }

    public static string DefaultDataRoot => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CustomerBuild.AppName);

    public string DataRoot { get; }

    public Preferences Preferences { get; }

    /// <summary>
    /// A missing or unreadable file gives default preferences. The upgrades run on every load;
    /// each is version-gated, so they change a file only once.
    /// </summary>
    public static Preferences LoadPreferences(string dataRoot)
    {
        Preferences preferences;
        try
        {
            preferences = JsonSerializer.Deserialize<Preferences>(File.ReadAllText(Path.Combine(dataRoot, PreferencesFile)), Json) ?? new Preferences();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException or NotSupportedException)
        {
            preferences = new Preferences();
        }

        preferences.UpgradeActionDefaults();
        preferences.UpgradeShortcutDefaults();
        return preferences;
    }

    public void SavePreferences()
    {
        Directory.CreateDirectory(DataRoot);
        File.WriteAllText(Path.Combine(DataRoot, PreferencesFile), JsonSerializer.Serialize(Preferences, Json));
    }

    /// <summary>
    /// Runs again after a license activation: the data folders exist and the cached license is
    /// read again, so the panel sees the new state at once.
    /// </summary>
    public Task Initialize()
    {
        // The focus log is appended into this folder (MainWindow.Actions.xaml.cs).
        Directory.CreateDirectory(Path.Combine(DataRoot, LookupData.ea()));
        CustomerLicense.RefreshCache();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The support bundle picks this file up beside the clients' own status files.
    /// </summary>
    public void WriteLiveStatus(bool following)
    {
        Directory.CreateDirectory(DataRoot);
        var status = new { Following = following, Preferences.ClientCount, Written = DateTimeOffset.Now };
        File.WriteAllText(Path.Combine(DataRoot, LiveStatusFile), JsonSerializer.Serialize(status, Json));
    }

    /// <summary>
    /// Same steps as the panel's Kill All and Steam button: close every game, then restart Steam
    /// if it runs, or open it if it does not.
    /// </summary>
    public async Task KillAllAndSteamAsync()
    {
        await Task.Run(() => GameLauncher.CloseLastEpochGames(Preferences.GamePath));
        if (GameLauncher.SteamRunning())
        {
            await Task.Run(() => GameLauncher.RestartSteam(Preferences.SteamPath, 50));
        }
        else if (!GameLauncher.OpenSteam(Preferences.SteamPath))
        {
            throw new InvalidOperationException("Steam was not found.");
        }
    }

    /// <summary>
    /// True only when Steam was started by this call; a running Steam leaves nothing to start, so
    /// the caller goes on to launch the games.
    /// </summary>
    public Task<bool> StartSteam(ClientSlot slot)
    {
        if (GameLauncher.SteamRunning())
        {
            return Task.FromResult(false);
        }

        if (!GameLauncher.OpenSteam(Preferences.SteamPath))
        {
            throw new InvalidOperationException("Steam was not found.");
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// A slot whose game already runs is left alone. The slot becomes Owned only once the game
    /// process behind the launcher is found.
    /// </summary>
    public async Task LaunchGame(ClientSlot slot)
    {
        if (slot.Running)
        {
            return;
        }

        slot.LastLaunch = DateTime.Now;
        var pids = await Task.Run(() => GameLauncher.LaunchEpoch(Preferences.GamePath, [new GameProfile(slot.ProfilePath)], Preferences.Accounts));
        var found = pids.Length == 0 ? 0 : await Task.Run(() => GameProcessLocator.WaitForLauncherChild(pids[0], TimeSpan.FromSeconds(120)));
        if (found <= 0)
        {
            throw new InvalidOperationException($"{slot.Key} could not be opened.");
        }

        slot.GamePid = found;
        slot.Owned = true;
    }
}
