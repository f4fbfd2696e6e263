using Velopack;

namespace LastEpochMultiPilot;

public partial class App
{
    /// <summary>
    /// Velopack's start-up hook runs before anything else in the process, because the generated
    /// Main first creates the App. It handles the installer's and updater's start arguments (and
    /// exits for them), applies an update that was downloaded but not yet applied, and sets the
    /// locator that CustomerUpdates' UpdateManager needs.
    /// </summary>
    static App()
    {
        VelopackApp.Build().Run();
    }
}
