using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class LicenseTests
{
    public LicenseTests() => StringTable.Fill();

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
        var bytes = new byte[] { 0xfb, 0xff, 0xbf, 0x01, 0x02, 0x03, 0x04 };
        var url = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        Assert.Equal(bytes, LicenseToken.DecodeBase64Url(url));
    }

    [Fact]
    public void ActivationJsonCarriesTheNormalisedKeyHardwareIdAndVersion()
    {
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

    [Theory]
    [InlineData("")]
    [InlineData("a.b.c")]
    public void VerifyRefusesAMalformedToken(string token)
    {
        Assert.False(LicenseToken.Verify(token, "hw-1", DateTimeOffset.UtcNow, 0, 0, "1.0.0").Valid);
    }

    [Fact]
    public void VerifyRefusesATokenSignedWithAnotherKey()
    {
        // A well-formed, unexpired token for this device and product, signed with a key made here:
        // EmbeddedKey is not its key, so the signature does not verify.
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var exp = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
        var payload = Base64Url(Encoding.UTF8.GetBytes($"{{\"exp\":{exp},\"hwid\":\"hw-1\",\"product\":\"{CustomerBuild.AppSlug}\",\"plan\":\"pro\"}}"));
        var token = payload + "." + Base64Url(key.SignData(Encoding.ASCII.GetBytes(payload), HashAlgorithmName.SHA256));
        var result = LicenseToken.Verify(token, "hw-1", DateTimeOffset.UtcNow, 0, 0, "1.0.0");
        Assert.False(result.Valid);
        Assert.Null(result.ValidUntil);
    }

    private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
