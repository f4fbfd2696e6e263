using Bootstrap;
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class FocusMarkerFileTests
{
    public FocusMarkerFileTests() => StringTable.Fill();

    [Fact]
    public void TryRenameMarkerRenamesOnlyWhenARestartIsPlannedAndAMarkerExists()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Assert.False(FocusMarkerFile.TryRenameMarker(true, false, folder));
            File.WriteAllText(Path.Combine(folder, LookupData.cK()), "marker");
            File.WriteAllText(Path.Combine(folder, LookupData.cL()), "older");
            Assert.False(FocusMarkerFile.TryRenameMarker(false, false, folder));
            Assert.False(FocusMarkerFile.TryRenameMarker(true, true, folder));
            Assert.True(FocusMarkerFile.TryRenameMarker(true, false, folder));
            Assert.False(File.Exists(Path.Combine(folder, LookupData.cK())));
            Assert.Equal("marker", File.ReadAllText(Path.Combine(folder, LookupData.cL())));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
