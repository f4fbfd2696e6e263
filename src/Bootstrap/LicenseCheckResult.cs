namespace Bootstrap;

/// <summary>
/// Only Valid and Message are required; license details default empty.
/// </summary>
internal sealed record LicenseCheckResult(bool Valid, string Message, string Plan = "", DateTimeOffset? Expires = null, DateTimeOffset? ValidUntil = null, bool Gift = false, string Product = "");
