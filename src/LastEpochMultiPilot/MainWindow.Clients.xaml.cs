using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using Bootstrap;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private string AppVersion => typeof(MainWindow).Assembly.GetName().Version?.ToString(3) ?? "?";

    /// <summary>
    /// Takes over game clients that are already running, so they are neither launched twice nor
    /// left without a channel.
    /// </summary>
    private Task AdoptRunningGames() => throw new NotImplementedException();

    /// <summary>
    /// Refreshes each slot's Steam and game presence shown on the client cards.
    /// </summary>
    private Task RefreshPresence() => throw new NotImplementedException();

    /// <summary>
    /// Records the game's creation time, so a reused pid never counts as this game, and opens the
    /// slot's shared state channel. The process handle is closed once the time is read.
    /// </summary>
    private void AttachClient(ClientSlot slot, nint processHandle)
    {
        if (GetProcessTimes(processHandle, out var created, out _, out _, out _))
            slot.GameCreated = created;
        CloseHandle(processHandle);
        slot.Channel?.Dispose();
        slot.Channel = new SharedStateClient(slot.Number, slot.GamePid);
        slot.LastLaunch = DateTime.Now;
    }

    private async Task LaunchSteamAsync(ClientSlot slot)
    {
        if (session is null) return;
        slot.Busy = true;
        try
        {
            await session.StartSteam(slot);
        }
        finally
        {
            slot.Busy = false;
        }
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GetProcessTimes(nint process, out long creation, out long exit, out long kernel, out long user);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool CloseHandle(nint handle);

    /// <summary>
    /// Closure of OnForceKillClick: closes the slot's game and frees the slot.
    /// </summary>
    private sealed class ForceKillHandler
    {
        public MainWindow Owner = null!;
        public ClientSlot? slot;

        public async Task ForceKillAsync()
        {
            var target = slot!;
            target.Busy = true;
            try
            {
                await Task.Run(() => GameLauncher.CloseProcess(target.GamePid));
                target.Channel?.Dispose();
                target.Channel = null!;
                target.GamePid = 0;
                target.Owned = false;
            }
            finally
            {
                target.Busy = false;
            }
        }
    }

    /// <summary>
    /// Closure of OnLaunchClick: launches the slot's game through the session, then attaches it
    /// as the launch buttons do once its process is open.
    /// </summary>
    private sealed class ClientSlotContext
    {
        public MainWindow Owner = null!;
        public ClientSlot? slot;

        public async Task LaunchAsync()
        {
            var target = slot!;
            target.Busy = true;
            try
            {
                await Owner.session!.LaunchGame(target);
                if (target.Owned && target.Channel is null)
                {
                    var process = GameLauncher.OpenProcess(target.GamePid);
                    if (process != nint.Zero)
                        Owner.AttachClient(target, process);
                }
            }
            finally
            {
                target.Busy = false;
            }
        }
    }
}
