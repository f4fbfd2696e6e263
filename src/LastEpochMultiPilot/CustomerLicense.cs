/*
 * Keeps the process-wide customer license state and decides whether a customer build may run. At
 * startup, InitializeAsync reads a per-user DPAPI-protected cache file holding a token and two
 * Unix timestamps, checks it locally through LicenseToken.Verify against a hashed hardware id and
 * the assembly version, and then confirms it with the server. ActivateAsync and ValidateAsync send
 * requests whose responses pass through ReadStateAsync, which verifies the returned token and
 * rewrites the cache when it is valid. One semaphore lets only one of initialization, activation
 * or validation run at a time against _state and _cache.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Bootstrap;
using Microsoft.Win32;

namespace LastEpochMultiPilot;

internal static class CustomerLicense
{
    /// <summary>
    /// LastChecked is set when a server response yields a valid token, and LastObserved when a
    /// local check passes; both are Unix seconds handed back to LicenseToken.Verify.
    /// </summary>
    private sealed record Cache(string Token, long LastChecked, long LastObserved);

    private static readonly string CacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LastEpochMultiPilot", "customer-license");
    private static readonly string CacheFile = Path.Combine(CacheDir, "license.bin");

    /// <summary>
    /// One client is shared by all requests; a request that passes the 12-second timeout throws,
    /// which callers log and turn into a failed or unchanged state.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(12) };
    /// <summary>
    /// With a single permit, activation, validation and cache loading never overlap.
    /// </summary>
    private static readonly SemaphoreSlim StateGate = new(1, 1);
    /// <summary>
    /// Computed once, on first use, for the life of the process.
    /// </summary>
    private static readonly Lazy<string> HardwareIdValue = new(() =>
    {
        using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        using var key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
        var machineGuid = key?.GetValue("MachineGuid") as string;
        // A missing or blank MachineGuid falls back to the machine name, so an id is always
        // produced.
        if (string.IsNullOrWhiteSpace(machineGuid))
        {
            machineGuid = Environment.MachineName;
        }

        // The fixed prefix keeps this hash distinct from any other SHA-256 of the same GUID; only
        // the first 16 hex characters, which are 8 bytes of the digest, are kept.
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes("LEMP-CUSTOMER-LICENSE-V1|" + machineGuid));
        return Convert.ToHexString(hash)[..16];
    });

    /// <summary>
    /// Stays invalid until InitializeAsync or a valid activation or validation replaces it.
    /// </summary>
    private static LicenseCheckResult _state = new(false, "Customer license has not been checked yet.", "?", null, null, false, "?");
    private static Cache? _cache;

    internal static string HardwareId => HardwareIdValue.Value;
    /// <summary>
    /// A volatile read lets threads outside the gate see the latest state reference.
    /// </summary>
    internal static LicenseCheckResult State => Volatile.Read(ref _state);

    internal static bool AllowsRuntime
    {
        get
        {
            if (!CustomerBuild.IsCustomer)
            {
                return true;
            }

            // A valid result with no ValidUntil still denies runtime.
            return State.Valid
                && State.ValidUntil.HasValue
                && State.ValidUntil.Value > DateTimeOffset.UtcNow;
        }
    }

    internal static void ThrowIfNotAllowed()
    {
        if (!AllowsRuntime)
        {
            throw new InvalidOperationException("BETA license is required.");
        }
    }

    internal static async Task InitializeAsync()
    {
        await StateGate.WaitAsync();
        try
        {
            if (File.Exists(CacheFile))
            {
                // CurrentUser scope means a cache file copied to another user account fails to
                // decrypt and lands in the catch below.
                var data = ProtectedData.Unprotect(await File.ReadAllBytesAsync(CacheFile), null, DataProtectionScope.CurrentUser);
                _cache = JsonSerializer.Deserialize<Cache>(data);
            }
            // Sets State from the cached token before any network call.
            RefreshCache();
        }
        catch (Exception ex)
        {
            LogError("cache-load-failed", ex);
            // If deserialization succeeded before the failure, _cache is still set and the server
            // check below still runs.
            _state = new LicenseCheckResult(false, "Cached customer license could not be validated.", "?", null, null, false, "?");
        }
        finally
        {
            StateGate.Release();
        }

        // Called after the release because ValidateAsync takes the same gate, and a one-permit
        // SemaphoreSlim is not reentrant, so calling it inside would deadlock.
        if (_cache is not null)
        {
            await ValidateAsync();
        }
    }

    /// <summary>
    /// Takes no lock itself; InitializeAsync and ValidateAsync call it while holding the gate.
    /// </summary>
    internal static void RefreshCache()
    {
        if (_cache is null)
        {
            return;
        }
        var now = DateTimeOffset.UtcNow;
        _state = LicenseToken.Verify(_cache.Token, HardwareId, now, _cache.LastChecked, _cache.LastObserved, Version);
        // LastObserved is persisted at most once per 300 seconds; with a stored 1000, a check at
        // 1299 writes nothing and one at 1300 saves.
        if (_state.Valid && now.ToUnixTimeSeconds() - _cache.LastObserved >= 300)
        {
            _cache = _cache with { LastObserved = now.ToUnixTimeSeconds() };
            try
            {
                SaveCache();
            }
            catch (Exception ex)
            {
                // A failed save is only logged; the valid state set above stands.
                LogError("observed-save-failed", ex);
            }
        }
    }

    /// <summary>
    /// A rejected key is returned to the caller but does not overwrite _state, so a failed
    /// activation never revokes a license that is already valid.
    /// </summary>
    internal static async Task<LicenseCheckResult> ActivateAsync(string licenseKey)
    {
        await StateGate.WaitAsync();
        try
        {
            using var response = await LicenseRequests.SendActivationAsync(Http, licenseKey, HardwareId, Version);
            var state = await ReadStateAsync(response);
            if (state.Valid)
            {
                _state = state;
            }

            return state;
        }
        catch (Exception ex)
        {
            LogError("customer-check-failed", ex);
            // Network or parse failures return a failed result and leave _state untouched.
            return new LicenseCheckResult(false, "Customer license check failed.", "?", null, null, false, "?");
        }
        finally
        {
            StateGate.Release();
        }
    }

    internal static async Task<LicenseCheckResult> ValidateAsync()
    {
        await StateGate.WaitAsync();
        try
        {
            RefreshCache();
            if (_cache is null)
            {
                return State;
            }

            using var request = new HttpRequestMessage(HttpMethod.Post, LicenseRequests.ValidationUrl)
            {
                Content = new StringContent(LicenseRequests.ValidationJson(_cache.Token, HardwareId, Version), Encoding.UTF8, "application/json")
            };
            using var response = await Http.SendAsync(request);
            var state = await ReadStateAsync(response);
            if (state.Valid)
            {
                _state = state;
            }
            else if (response.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden || response.IsSuccessStatusCode)
            {
                _cache = null;
                _state = state;
                if (File.Exists(CacheFile))
                {
                    File.Delete(CacheFile);
                }
            }

            return State;
        }
        catch (Exception ex)
        {
            // Timeouts and unparsable bodies end here, keeping the state RefreshCache just set.
            LogError("customer-refresh-failed", ex);
            return State;
        }
        finally
        {
            StateGate.Release();
        }
    }

    private static async Task<LicenseCheckResult> ReadStateAsync(HttpResponseMessage response)
    {
        var text = await response.Content.ReadAsStringAsync();
        using var doc = JsonDocument.Parse(text);
        var root = doc.RootElement;
        // A response fails if it is not 2xx or if its body carries "ok": false; && binds tighter
        // than ||.
        if (!response.IsSuccessStatusCode || root.TryGetProperty("ok", out var ok) && ok.ValueKind == JsonValueKind.False)
        {
            var error = LicenseToken.GetStringProperty(root, "error");
            if (error.Length == 0)
            {
                error = LicenseToken.GetStringProperty(root, "message");
            }
            // A server message is shown only when it is 1 to 299 characters long; otherwise the
            // generic text is used.
            return new LicenseCheckResult(false, error.Length is > 0 and < 300 ? error : "Invalid license.", "?", null, null, false, "?");
        }

        // The token is looked up under "token", then "license", then "data"; if none is found, an
        // empty string goes to Verify.
        var token = LicenseToken.GetStringProperty(root, "token");
        if (token.Length == 0)
        {
            token = LicenseToken.GetStringProperty(root, "license");
        }
        if (token.Length == 0)
        {
            token = LicenseToken.GetStringProperty(root, "data");
        }
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var result = LicenseToken.Verify(token, HardwareId, DateTimeOffset.UtcNow, now, now, Version);
        if (result.Valid)
        {
            // A fresh token starts with both timestamps at now; only valid tokens reach the cache.
            _cache = new Cache(token, now, now);
            SaveCache();
        }
        return result;
    }

    private static void SaveCache()
    {
        Directory.CreateDirectory(CacheDir);
        var data = ProtectedData.Protect(JsonSerializer.SerializeToUtf8Bytes(_cache), null, DataProtectionScope.CurrentUser);
        // Writing to a temp file and then moving it over the target means the cache file is
        // replaced as a whole instead of being written in place.
        var tempFile = CacheFile + ".tmp";
        File.WriteAllBytes(tempFile, data);
        File.Move(tempFile, CacheFile, overwrite: true);
    }

    internal static void LogError(string context, Exception ex)
    {
        try
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LastEpochMultiPilot");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "customer-license.log");
            // Only the exception type and stack trace are recorded, and any failure while logging
            // is swallowed so that logging never throws into license code.
            File.AppendAllText(file, $"{DateTimeOffset.Now:yyyy-MM-dd HH:mm:ss zzz} [{context}] {ex.GetType().Name}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Three components of the assembly version, or "?" when none is set.
    /// </summary>
    private static string Version => typeof(CustomerLicense).Assembly.GetName().Version?.ToString(3) ?? "?";
}
