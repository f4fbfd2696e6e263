/*
 * Exercises client helpers against temporary folders: packing support logs and a context entry
 * into a zip, picking the game out of a launcher's process tree, recording which signed-in account
 * each game profile ran with, and refusing a launch without a license. The constructor fills the
 * string table before each test, so any cached-string lookup the helpers make finds a value.
 */
using System.IO.Compression;
using System.Text.Json;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class ClientsTests
{
    public ClientsTests() => StringTable.Fill();

    [Fact]
    public void SupportBundleZipsTheStatusFilesTheLiveStatusAndTheContext()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        var outside = Directory.CreateTempSubdirectory().FullName;
        // GamePid 41 and slot number 2 are read back from the context entry, so BuildContext must
        // carry both per slot.
        var slot = new ClientSlot(2) { GamePid = 41 };
        var inRoot = Path.Combine(root, "profiles", "2", "client.log");
        Directory.CreateDirectory(Path.GetDirectoryName(inRoot)!);
        File.WriteAllText(inRoot, "log");
        File.WriteAllText(Path.Combine(outside, "other.log"), "other");
        new SessionHost(new Preferences(), root).WriteLiveStatus(true);
        var zipPath = Path.Combine(root, "support", "bundle.zip");

        // Three log paths go in: one under the root, one in another folder, and one that does not
        // exist.
        SupportLogBundle.Create(zipPath, root, [inRoot, Path.Combine(outside, "other.log"), Path.Combine(root, "missing.log")], SupportLogBundle.BuildContext([slot], "1.2.3"));

        using var zip = ZipFile.OpenRead(zipPath);
        // The file under the root keeps its path relative to the root, the outside file is stored
        // by name alone, the missing file is skipped, and the live status file and the context
        // entry come after the logs.
        Assert.Equal(["profiles/2/client.log", "other.log", SessionHost.LiveStatusFile, SupportLogBundle.ContextEntry], zip.Entries.Select(entry => entry.FullName));
        using var context = JsonDocument.Parse(zip.GetEntry(SupportLogBundle.ContextEntry)!.Open());
        Assert.Equal("1.2.3", context.RootElement.GetProperty("AppVersion").GetString());
        var written = context.RootElement.GetProperty("Slots")[0];
        Assert.Equal(2, written.GetProperty("Number").GetInt32());
        Assert.Equal(41, written.GetProperty("GamePid").GetInt32());
    }

    [Fact]
    public void TheLaunchersChildIsTheGameNotItsConsoleHostNorTheGamesOwnChild()
    {
        (uint, uint, string)[] processes = [(7, 1, "cmd.exe"), (8, 7, "conhost.exe"), (9, 7, "Last Epoch.exe"), (10, 9, "UnityCrashHandler64.exe")];
        // The tuples are (pid, parent, name); process 7 has children 8 (conhost.exe) and 9, and 10
        // is 9's child, so the expected 9 means the console host is passed over and grandchildren
        // are not counted.
        Assert.Equal(9, GameProcessLocator.ChildOf(7, processes));
    }

    [Fact]
    public void TrackingGivesTheSignedInAccountOnlyToProfilesThatRanWithoutOne()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        string Profile(string key, bool ran)
        {
            var path = Path.Combine(root, key);
            Directory.CreateDirectory(path);
            // A profile counts as having run when its log file exists; "idle" gets none.
            if (ran) File.WriteAllText(new GameProfile(path).LogPath, "");
            return path;
        }
        var accounts = new Dictionary<string, string> { ["kept"] = "first", ["blank"] = "" };
        (string, string)[] profiles = [("kept", Profile("kept", true)), ("blank", Profile("blank", true)), ("new", Profile("new", true)), ("idle", Profile("idle", false))];

        // With no signed-in account nothing is added, so only the two seeded entries remain.
        GameLauncher.TrackProfileAccounts(accounts, profiles, null);
        Assert.Equal(2, accounts.Count);

        // With an account, "kept" keeps its non-empty value, "blank" and "new" take the account,
        // and "idle" stays absent because it never ran.
        GameLauncher.TrackProfileAccounts(accounts, profiles, "second");
        Assert.Equal("first", accounts["kept"]);
        Assert.Equal("second", accounts["blank"]);
        Assert.Equal("second", accounts["new"]);
        Assert.False(accounts.ContainsKey("idle"));
    }

    [Fact]
    public void WithoutALicenseALaunchStartsNothing()
    {
        var profile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "1");
        // Without a license the launch throws InvalidOperationException, and the profile folder is
        // never created, so the check happens before any file work.
        Assert.Throws<InvalidOperationException>(() => GameLauncher.LaunchEpoch("game.exe", [new GameProfile(profile)], new()));
        Assert.False(Directory.Exists(profile));
    }
}
