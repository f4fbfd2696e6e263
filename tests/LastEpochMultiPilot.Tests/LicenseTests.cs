/*
 * Tests license helpers that need no network: key formatting, base64url decoding, the JSON bodies
 * of the activation and validation requests, and rejection of a token that cannot be parsed.
 * Property names are looked up through the string table accessors, so the assertions hold whatever
 * text each slot holds.
 */
using System.Text.Json;
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class LicenseTests
{
    public LicenseTests() => StringTable.Fill();

    /// <summary>
    /// Spaces and hyphens are dropped, letters upper-cased and 16 remaining characters grouped in
    /// fours; a key of any other length is only trimmed and upper-cased, keeping its hyphen.
    /// </summary>
    [Theory]
    [InlineData("abcd efgh-ijkl mnop", "ABCD-EFGH-IJKL-MNOP")]
    [InlineData("  short-key1 ", "SHORT-KEY1")]
    public void NormalizeKeyGroupsSixteenCharactersAndOtherwiseTrims(string input, string expected)
    {
        Assert.Equal(expected, LicenseToken.NormalizeKey(input));
    }

    [Fact]
    public void DecodeBase64UrlRestoresUrlCharactersAndPadding()
    {
        // In standard base64 these bytes give both '+' and '/', and 7 bytes need two padding
        // characters, so the decoder has to undo every substitution and restore the padding.
        var bytes = new byte[] { 0xfb, 0xff, 0xbf, 0x01, 0x02, 0x03, 0x04 };
        var url = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        Assert.Equal(bytes, LicenseToken.DecodeBase64Url(url));
    }

    [Fact]
    public void ActivationJsonCarriesTheNormalisedKeyHardwareIdAndVersion()
    {
        // The key goes in spaced and comes out grouped, so ActivationJson applies NormalizeKey
        // itself.
        using var json = JsonDocument.Parse(LicenseRequests.ActivationJson("abcd efgh ijkl mnop", "hw-1", "1.2.3"));
        var root = json.RootElement;
        Assert.Equal("ABCD-EFGH-IJKL-MNOP", root.GetProperty(LookupData.CachedString337()).GetString());
        Assert.Equal("hw-1", root.GetProperty(LookupData.CachedString338()).GetString());
        Assert.Equal("1.2.3", root.GetProperty(LookupData.CachedString342()).GetString());
    }

    [Fact]
    public void ValidationJsonCarriesTheTokenHardwareIdAndVersion()
    {
        using var json = JsonDocument.Parse(LicenseRequests.ValidationJson("token", "hw-2", "4.5"));
        var root = json.RootElement;
        Assert.Equal("token", root.GetProperty(LookupData.CachedString343()).GetString());
        Assert.Equal("hw-2", root.GetProperty(LookupData.CachedString338()).GetString());
        Assert.Equal("4.5", root.GetProperty(LookupData.CachedString342()).GetString());
    }

    [Fact]
    public void VerifyRefusesAMalformedToken()
    {
        // "a.b.c" has three dot-separated parts that do not form a valid token, so Verify reports
        // Valid false instead of throwing.
        Assert.False(LicenseToken.Verify("a.b.c", "hw-1", DateTimeOffset.UtcNow, 0, 0, "1.0.0").Valid);
    }
}
