/*
 * Keeps a marker file in a subfolder of local application data. CreateMarker writes it with a
 * fresh GUID when a restart is expected, and TryRenameMarker later moves it to a second name.
 */
using System.IO;
using LastEpochMultiPilot;

namespace Bootstrap;

internal static class FocusMarkerFile
{
    private static string Folder => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        Resources.LookupData.E());

    /// <summary>
    /// Writes nothing unless a restart is expected. It creates the folder when missing and
    /// overwrites any earlier marker.
    /// </summary>
    internal static void CreateMarker(bool willRestart)
    {
        if (!willRestart) return;
        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, Resources.LookupData.cK()), Guid.NewGuid().ToString(Resources.LookupData.ck()));
    }

    /// <summary>
    /// Returns false without moving anything when no restart is expected, during shutdown, or when
    /// the marker is absent. Otherwise it replaces any file at the target name. A folder argument
    /// overrides the default root.
    /// </summary>
    internal static bool TryRenameMarker(bool willRestart, bool shutdown, string folder = null)
    {
        if (!willRestart || shutdown)
            return false;
        string root = folder ?? Folder;
        string path = Path.Combine(root, Resources.LookupData.cK());
        if (!File.Exists(path))
            return false;
        File.Move(path, Path.Combine(root, Resources.LookupData.cL()), overwrite: true);
        return true;
    }
}
