using System.Text.Json;

namespace LastEpochMultiPilot;

internal static class InstallPaths
{
    internal const string FileName = "install-paths.json";

    /// <summary>
    /// Keeps the chosen Steam and game paths in their own small file in the default data folder.
    /// </summary>
    public static void RememberPaths(string steamPath, string gamePath)
    {
        Directory.CreateDirectory(SessionHost.DefaultDataRoot);
        File.WriteAllText(Path.Combine(SessionHost.DefaultDataRoot, FileName), JsonSerializer.Serialize(new { SteamPath = steamPath, GamePath = gamePath }));
    }
}
