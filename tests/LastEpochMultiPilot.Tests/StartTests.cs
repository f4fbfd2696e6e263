using System.Text.Json;
using LastEpochMultiPilot.Core;
using Xunit;

namespace LastEpochMultiPilot.Tests;

/// <summary>
/// Saving and reading Preferences back cannot run here: System.Text.Json reads every property's
/// type, and LineStyle.DrawingColor's Color loads PresentationCore, which only Windows has. The
/// tests keep to the paths that never reach the serializer.
/// </summary>
public sealed class StartTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory().FullName;

    public StartTests() => StringTable.Fill();

    public void Dispose() => Directory.Delete(root, true);

    [Fact]
    public void LoadPreferencesGivesUpgradedDefaultsWhenTheFileIsMissing()
    {
        var dataRoot = Path.Combine(root, "data");
        var preferences = SessionHost.LoadPreferences(dataRoot);
        Assert.Equal(new Preferences().ClientCount, preferences.ClientCount);
        Assert.Equal(2, preferences.ActionDefaultsVersion);
        Assert.Equal(1, preferences.ShortcutDefaultsVersion);
    }

    [Fact]
    public void WriteLiveStatusCreatesTheDataFolderAndWritesFollowingAndClientCount()
    {
        var dataRoot = Path.Combine(root, "data");
        new SessionHost(new Preferences { ClientCount = 3 }, dataRoot).WriteLiveStatus(true);
        using var status = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataRoot, SessionHost.LiveStatusFile)));
        Assert.True(status.RootElement.GetProperty("Following").GetBoolean());
        Assert.Equal(3, status.RootElement.GetProperty("ClientCount").GetInt32());
    }

    [Fact]
    public void NameplateFallbacksExistAndThePaletteScalesToBytes()
    {
        // The panel falls back to "default" for a font and indexes Palette["Blue"] for a colour;
        // the HUD scales each of the 3 components, from 0 to 1, by 255 into a byte.
        Assert.Contains(NameplateOptions.Fonts, font => font.Key == "default");
        Assert.True(NameplateOptions.Palette.ContainsKey("Blue"));
        Assert.All(NameplateOptions.Palette.Values, color =>
        {
            Assert.Equal(3, color.Length);
            Assert.All(color, component => Assert.InRange(component, 0, 1));
        });
    }
}
