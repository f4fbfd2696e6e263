using Velopack;

namespace LastEpochMultiPilot;

public partial class App
{
    /// <summary>
    /// Velopack's start-up hook runs before anything else in the process, because the generated
    /// Main first creates the App. It handles the installer's and updater's start arguments (and
    /// exits for them) and sets the locator that CustomerUpdates' UpdateManager needs. A downloaded
    /// update is not applied here: the panel hands it over on close or from the update button.
    /// </summary>
    static App()
    {
        VelopackApp.Build().SetAutoApplyOnStartup(false).Run();
    }
}
