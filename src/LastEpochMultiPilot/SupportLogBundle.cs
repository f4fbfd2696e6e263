using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace LastEpochMultiPilot;

internal sealed record SupportSlot(int Number, string Status, int SteamPid, int GamePid);

internal sealed record SupportContext(string AppVersion, string OperatingSystem, DateTimeOffset Created, SupportSlot[] Slots);

/// <summary>
/// Builds the zip a user sends to support: the status files, the session's live status and a
/// context entry describing the app and its clients.
/// </summary>
internal static class SupportLogBundle
{
    internal const string ContextEntry = "context.json";

    public static SupportContext BuildContext(IEnumerable<ClientSlot> slots, string appVersion) =>
        new(appVersion, RuntimeInformation.OSDescription, DateTimeOffset.Now, slots.Select(slot => new SupportSlot(slot.Number, slot.Status, slot.SteamPid, slot.GamePid)).ToArray());

    /// <summary>
    /// Files under root keep their relative path in the zip; others go in by file name. Missing
    /// files are skipped.
    /// </summary>
    public static void Create(string zipPath, string root, string[] files, SupportContext context)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(zipPath)!);
        using var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create);
        foreach (var file in files.Append(Path.Combine(root, SessionHost.LiveStatusFile)).Distinct().Where(File.Exists))
        {
            var relative = Path.GetRelativePath(root, file);
            var name = relative.StartsWith("..") || Path.IsPathRooted(relative) ? Path.GetFileName(file) : relative;
            // A running game holds its log open for writing, so the file is read sharing both.
            using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            using var entry = zip.CreateEntry(name.Replace('\\', '/')).Open();
            source.CopyTo(entry);
        }

        using var writer = new StreamWriter(zip.CreateEntry(ContextEntry).Open());
        writer.Write(JsonSerializer.Serialize(context, new JsonSerializerOptions { WriteIndented = true }));
    }
}
