using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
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
