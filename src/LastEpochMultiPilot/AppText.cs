namespace LastEpochMultiPilot;

/// <summary>
/// Plain English texts the window shows itself; they are not part of the hidden string table.
/// </summary>
public static class AppText
{
    /// <summary>
    /// The word that follows a count, picked by the caller for singular or plural.
    /// </summary>
    public enum CaptionUnit
    {
        Session,
        Sessions,
        ClientOpen,
        ClientsOpen,
        Done,
    }

    public static string Caption(CaptionUnit unit) => unit switch
    {
        CaptionUnit.Session => "session",
        CaptionUnit.Sessions => "sessions",
        CaptionUnit.ClientOpen => "client open",
        CaptionUnit.ClientsOpen => "clients open",
        _ => "Done",
    };

    public const string ProductName = CustomerBuild.AppName;
    public const string Clients = "Clients";
    public const string Synced = "synced.";
    public const string Ready = "ready.";
    public const string MainMovementControlsFollower = "Slot 1 is the main player; its movement controls the followers.";
    public const string NotConnectedYet = "Not connected yet.";
    public const string IsNotAcceptingChanges = "The client is not accepting changes yet.";
    public const string MovementPulseEast = "movement pulse sent east.";
    public const string FocusClickSent = "Focus click sent.";
    /// <summary>
    /// The program that opens the data folder.
    /// </summary>
    public const string FileExplorer = "explorer.exe";
    public const string SwitchingTwoClientsUnavailable = "Switching between two clients is unavailable: a number key is taken by another program.";
    public const string GameWindowRequired = "A running game window is required.";
    public const string EditLootOverlay = "Edit loot overlay";
    public const string LootOverlayEditOnly = "Drag or resize the loot overlay in the game window, then press Done.";
    /// <summary>
    /// Asked on close with the Ask close behaviour; the answers are Yes, No and Cancel.
    /// </summary>
    public const string CloseOrTray = "Close the panel? Yes closes it, No keeps it running in the notification area.";

    public const string ActivateLicense = "Activate license";
    public const string Cancel = "Cancel";
    public const string EmailActivationHelp = "Enter the email address you used to buy access. The license is activated for this computer.";
    public const string GetAccess = "Get access";
    public const string StatusReady = "Ready.";
    public const string SupportZipCreated = "Support file created.";
    /// <summary>
    /// Followed by the error message.
    /// </summary>
    public const string SupportZipFailed = "Could not create the support file: ";
    /// <summary>
    /// Boss monitor lines that contain this are the phase in progress.
    /// </summary>
    public const string CurrentPhase = "Current phase";
}
