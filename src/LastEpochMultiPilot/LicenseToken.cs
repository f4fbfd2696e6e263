using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Bootstrap;
using Resources;

namespace LastEpochMultiPilot;

static class LicenseToken {
	internal const string EmbeddedKey = "LICENSE_KEY_PLACEHOLDER";
	internal static string NormalizeKey(string value) {
		var clean = new string(value.Where(char.IsAsciiLetterOrDigit).ToArray());
		// Sixteen ASCII letters or digits give four dashed groups: "abcd efgh-ijkl mnop" becomes
		// "ABCD-EFGH-IJKL-MNOP". Any other count returns the trimmed, upper-cased input unchanged.
		return clean.Length is 16 ? string.Join('-', Enumerable.Range(0, 4).Select(index => clean.Substring(index * 4, 4))).ToUpperInvariant() : value.Trim().ToUpperInvariant();
	}
	internal static byte[] DecodeBase64Url(string value) {
		var normal = value.Replace('-', '+').Replace('_', '/');
		// Pads to a multiple of four. A length of 10 gets "==", and a length of 12 gets none.
		return Convert.FromBase64String(normal + new string('=', (4 - normal.Length % 4) % 4));
	}
	internal static string GetStringProperty(JsonElement value, string name) => value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out var property) && property.ValueKind == JsonValueKind.String ? property.GetString() ?? LookupData.CachedString37() : LookupData.CachedString37();
	/// <summary>
	/// A token is base64url(payload JSON) "." base64url(signature), the signature being ECDSA
	/// P-256/SHA-256 over the first part's characters. EmbeddedKey is the base64 public key
	/// (SubjectPublicKeyInfo); a key that cannot be imported fails every token. Expiry is judged
	/// against the latest of now and the last checked or observed times, so turning the clock back
	/// does not revive an expired license.
	/// </summary>
	internal static LicenseCheckResult Verify(string token, string hardwareId, DateTimeOffset now, long lastChecked, long lastObserved, string version) {
		try {
			var parts = token.Split('.');
			if(parts.Length != 2) return new(false, "License token is malformed.");
			using var key = ECDsa.Create();
			key.ImportSubjectPublicKeyInfo(Convert.FromBase64String(EmbeddedKey), out _);
			if(!key.VerifyData(Encoding.ASCII.GetBytes(parts[0]), DecodeBase64Url(parts[1]), HashAlgorithmName.SHA256)) return new(false, "License signature is invalid.");
			using var document = JsonDocument.Parse(DecodeBase64Url(parts[0]));
			var payload = document.RootElement;
			var expires = Long(payload, "exp", "expires", "expiresAt");
			if(expires <= Math.Max(now.ToUnixTimeSeconds(), Math.Max(lastChecked, lastObserved))) return new(false, "License has expired.");
			if(GetStringProperty(payload, "hwid") != hardwareId) return new(false, "License belongs to another device.");
			var product = GetStringProperty(payload, "product");
			if(product != CustomerBuild.AppSlug) return new(false, "License is for another product.");
			var until = DateTimeOffset.FromUnixTimeSeconds(expires);
			var gift = payload.TryGetProperty("gift", out var value) && value.ValueKind is JsonValueKind.True;
			return new(true, "License is valid.", GetStringProperty(payload, "plan"), until, until, gift, product);
		} catch(Exception ex) when(ex is FormatException or CryptographicException or JsonException or ArgumentException or OverflowException or InvalidOperationException) {
			// Never throws: an unreadable token or key is an invalid license.
			return new(false, "License token could not be verified.");
		}
	}
	static long Long(JsonElement value, params string[] names) {
		foreach(var name in names) {
			// Names are tried in order. A present name whose value cannot be read falls through to
			// the next name.
			if(!value.TryGetProperty(name, out var property)) continue;
			// checked makes numbers outside the long range throw OverflowException instead of
			// wrapping.
			if(property.ValueKind is JsonValueKind.Number && property.TryGetDouble(out var asDouble) && double.IsFinite(asDouble)) return checked((long)asDouble);
			if(property.ValueKind is JsonValueKind.String && long.TryParse(property.GetString(), out var asString)) return asString;
			if(property.ValueKind is JsonValueKind.String && DateTimeOffset.TryParse(property.GetString(), out var date)) return date.ToUnixTimeSeconds();
		}
		// Zero when no name yields a number, numeric string or date.
		return 0;
	}
}
