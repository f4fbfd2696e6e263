using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;

namespace LastEpochMultiPilot;

internal static class Elevation
{
    /// <summary>
    /// True when this process already runs as administrator. Otherwise Windows asks to start an
    /// elevated copy (runas), and the result is false either way: on refusal nothing runs, and on
    /// consent the elevated copy takes over, so the caller closes this one.
    /// </summary>
    public static Task<bool> EnsureAdministrator()
    {
        using (var identity = WindowsIdentity.GetCurrent())
        {
            if (new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator))
            {
                return Task.FromResult(true);
            }
        }

        if (Environment.ProcessPath is { } path)
        {
            try
            {
                // The copy gets this panel's own switches (diagnostics, standby).
                var arguments = Environment.GetCommandLineArgs().Skip(1);
                Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = true, Verb = "runas" })?.Dispose();
            }
            catch (Win32Exception)
            {
                // The user declined the elevation prompt.
            }
        }

        return Task.FromResult(false);
    }
}
