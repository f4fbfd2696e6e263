/*
 * Builds JSON bodies for license activation and validation, and posts activation requests.
 * Validation sends a token where activation sends the key, and both reuse the same hardware id and
 * version property names.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text;
using Resources;

namespace LastEpochMultiPilot;

static class LicenseRequests {
	/// <summary>
	/// The license service's validation endpoint, under the build's API base.
	/// </summary>
	internal static string ValidationUrl => CustomerBuild.ApiBaseUrl + "/license/validate";
	/// <summary>
	/// NormalizeKey turns a key with sixteen ASCII letters or digits into four upper-case groups,
	/// so "abcd efgh ijkl mnop" becomes ABCD-EFGH-IJKL-MNOP. Any other key is only trimmed and
	/// upper-cased.
	/// </summary>
	internal static string ActivationJson(string key, string hardwareId, string version) => new JsonObject {
		[LookupData.CachedString337()] = LicenseToken.NormalizeKey(key),
		[LookupData.CachedString338()] = hardwareId,
		[LookupData.CachedString339()] = LookupData.CachedString8(),
		[LookupData.CachedString340()] = LookupData.CachedString341(),
		[LookupData.CachedString342()] = version
	}.ToJsonString();
	internal static string ValidationJson(string token, string hardwareId, string version) => new JsonObject {
		[LookupData.CachedString343()] = token,
		[LookupData.CachedString338()] = hardwareId,
		[LookupData.CachedString342()] = version
	}.ToJsonString();
	/// <summary>
	/// The content is disposed on return, after the awaited post has finished.
	/// </summary>
	internal static async Task<HttpResponseMessage> SendActivationAsync(HttpClient client, string key, string hardwareId, string version) {
		using var content = new StringContent(ActivationJson(key, hardwareId, version), Encoding.UTF8, LookupData.TextEntry799());
		return await client.PostAsync(LookupData.TextEntry848(), content);
	}
}
