using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bootstrap;

namespace LastEpochMultiPilot;

public partial class MainWindow : Window
{
    private string AppVersion => typeof(MainWindow).Assembly.GetName().Version?.ToString(3) ?? "?";

    /// <summary>
    /// Runs once the panel is up: adopts the clients already open, shows presence now and every
    /// 5 seconds, and starts account tracking when the setting is on.
    /// </summary>
    private async Task StartClientsAsync()
    {
        var presence = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        // A failure shows in the status line only, so an action's error stays shown.
        presence.Tick += async (_, _) =>
        {
            try
            {
                await RefreshPresence();
            }
            catch (Exception ex)
            {
                SetActivity(ex.Message);
            }
        };
        presence.Start();
        if (preferences.AccountTracking)
            GameLauncher.StartProfileAccountTracking(preferences.Accounts, Slots.Select(slot => (slot.Key, slot.ProfilePath)));
        await AdoptRunningGames();
        await RefreshPresence();
    }

    /// <summary>
    /// Takes over game clients that are already running, so they are neither launched twice nor
    /// left without a channel. Slots whose game has ended are freed first; each game that no slot
    /// holds goes to the first free slot.
    /// </summary>
    private async Task AdoptRunningGames()
    {
        var running = await Task.Run(() => GameLauncher.RunningGames(preferences.GamePath));
        foreach (var slot in Slots.Where(slot => slot.GamePid > 0 && !slot.Running))
            ReleaseClient(slot);
        string? failure = null;
        foreach (var pid in running.Where(pid => Slots.All(slot => slot.GamePid != pid)))
        {
            var free = Slots.FirstOrDefault(slot => slot.GamePid == 0);
            if (free is null) break;
            var process = GameLauncher.OpenProcess(pid);
            if (process == nint.Zero) continue;
            // AttachClient reads GamePid; a slot whose channel cannot open (no license) is freed
            // again, and the other games are still adopted.
            free.GamePid = pid;
            try
            {
                AttachClient(free, process);
                free.Owned = true;
            }
            catch (Exception ex)
            {
                ReleaseClient(free);
                failure = ex.Message;
            }
        }
        if (failure is not null)
            SetActivity(failure);
    }

    /// <summary>
    /// Refreshes each slot's Steam and game presence shown on the client cards. One Steam serves
    /// every slot; a slot counts as signed in when Steam is signed in with the slot's account, or
    /// with any account while the slot has none yet. The client's log in its profile is its
    /// status file.
    /// </summary>
    private async Task RefreshPresence()
    {
        var (steamPid, signedIn) = await Task.Run(() =>
        {
            var pid = GameLauncher.SteamProcessId();
            return (pid, pid > 0 ? GameLauncher.SteamAccount() : null);
        });
        var steamCreated = NativeWindows.ProcessCreated(GameLauncher.OpenProcess(steamPid));
        foreach (var slot in Slots)
        {
            var account = preferences.Accounts.GetValueOrDefault(slot.Key);
            slot.SteamPid = steamPid;
            slot.SteamCreated = steamCreated;
            slot.SteamSignedIn = signedIn is not null && (string.IsNullOrEmpty(account) || account == signedIn);
            slot.SteamSignInStatus = steamPid == 0 ? "Steam is not running."
                : signedIn is null ? "Steam is not signed in."
                : slot.SteamSignedIn ? signedIn
                : $"Steam is signed in as {signedIn}, not {account}.";
            slot.AllSteamReady = signedIn is not null;
            var running = slot.Running;
            slot.Status = running ? "Running" : "Not running";
            slot.Detail = running ? $"Process {slot.GamePid}" : string.Empty;
            var log = new GameProfile(slot.ProfilePath).LogPath;
            slot.State.StatusPath = File.Exists(log) ? log : string.Empty;
        }
    }

    /// <summary>
    /// Closes the slot's channel and frees it for another game.
    /// </summary>
    private static void ReleaseClient(ClientSlot slot)
    {
        slot.Channel?.Dispose();
        slot.Channel = null!;
        slot.GamePid = 0;
        slot.Owned = false;
    }

    /// <summary>
    /// Records the game's creation time, so a reused pid never counts as this game, and opens the
    /// slot's shared state channel. The process handle is closed once the time is read.
    /// </summary>
    private void AttachClient(ClientSlot slot, nint processHandle)
    {
        slot.GameCreated = NativeWindows.ProcessCreated(processHandle);
        slot.Channel?.Dispose();
        slot.Channel = new SharedStateClient(slot.Number, slot.GamePid);
        WriteAssist(slot);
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
                // Only the game with the slot's creation time is closed, never a process that
                // reused its pid.
                if (target.Running)
                    await Task.Run(() => GameLauncher.CloseProcess(target.GamePid));
                ReleaseClient(target);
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
    private sealed class LaunchHandler
    {
        public MainWindow Owner = null!;
        public ClientSlot? slot;

        public async Task LaunchAsync()
        {
            var target = slot!;
            target.Busy = true;
            try
            {
                // A slot whose game has exited is freed first, so the new game gets its own
                // channel.
                if (target.GamePid > 0 && !target.Running)
                    ReleaseClient(target);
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
