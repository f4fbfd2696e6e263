namespace LastEpochMultiPilot;

/// <summary>The fixed identity of the customer build.</summary>
internal static class CustomerBuild
{
    public const string AppName = "LastEpochMultiPilot";
    public const string AppSlug = "last_epoch_multipilot";
    public const string ApiBaseUrl = "https://api.garlavex.example/api";
    public const string UpdatesUrl = "https://garlavex.example/updates/last-epoch";
    public const string PlansUrl = "https://garlavex.example/last-epoch/#plans";
    public const string AccountUrl = "https://garlavex.example/account.html";
    /// <summary>
    /// Logo shown in the activation dialog.
    /// </summary>
    public static string StandaloneLogoUri => "pack://application:,,,/LastEpochMultiPilot;component/Assets/logo.png";
    /// <summary>
    /// Always true in this build, so any check on it takes the customer path.
    /// </summary>
    public static bool IsCustomer => true;
}
