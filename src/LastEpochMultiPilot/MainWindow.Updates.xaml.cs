/*
 * Drives licence refresh, customer updates, game launching and restart checks for the main window.
 * A timer tick refreshes the licence cache, validates online at most every 15 minutes and, for
 * customer builds, checks for updates every 4 hours. The update button either runs a check or,
 * when an update is ready and no game process is alive, saves preferences, applies it and closes.
 * Launching runs in two passes: Steam for each slot first, then games only once no Steam had to be
 * started.
 */
using Bootstrap;
using LastEpochMultiPilot.Core;
using Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace LastEpochMultiPilot
{
    public partial class MainWindow : Window
    {
        private void OnClosedStopMonitor(object sender, EventArgs e) => StopBossMonitor();

        private Task ApplyUpdateAndCloseAsync()
        {
            // Preferences are saved before the update is applied, and exiting is already true when
            // Close() runs.
            session?.SavePreferences();
            customerUpdates.ApplyPendingUpdate();
            exiting = true;
            Close();
            return Task.CompletedTask;
        }

        private async void OnRefreshTick(object sender, EventArgs e)
        {
            // async void ticks can overlap while awaiting, so a busy tick makes later ones return
            // at once; finally clears the flag even after an exception.
            if (customerRefreshBusy) return;
            customerRefreshBusy = true;
            try
            {
                CustomerLicense.RefreshCache();
                if (DateTimeOffset.UtcNow >= nextOnlineCheck)
                {
                    await CustomerLicense.ValidateAsync();
                    // The next check is scheduled only after validation succeeds, so a throw makes
                    // the next tick try again.
                    nextOnlineCheck = DateTimeOffset.UtcNow.AddMinutes(15);
                }
                RefreshLicenseUi();
                if (CustomerBuild.IsCustomer && DateTimeOffset.UtcNow >= nextUpdateCheck)
                {
                    await (updateCheck = CheckCustomerUpdatesAsync(false));
                    // As with validation, a failed check leaves the schedule unchanged and is
                    // retried on the next tick.
                    nextUpdateCheck = DateTimeOffset.UtcNow.AddHours(4);
                }
            }
            catch (Exception ex) { CustomerLicense.LogError(LookupData.Hf(), ex); }
            finally { customerRefreshBusy = false; }
        }

        private async void OnUpdateClick(object sender, RoutedEventArgs e)
        {
            // While updates are not ready, the update button runs an update check instead and
            // leaves the window open.
            if (!customerUpdates.Ready)
            {
                await (updateCheck = CheckCustomerUpdatesAsync(true));
                return;
            }
            // A process counts as alive by its pid together with its creation time.
            if (Slots.Any(slot => NativeWindows.IsProcessAlive(slot.GamePid, slot.GameCreated)))
            {
                SetActivity(LookupData.HG());
                return;
            }
            await Guard(ApplyUpdateAndCloseAsync);
        }

        private async void OnActivateClick(object sender, RoutedEventArgs e)
        {
            await Guard(ShowActivationDialogAsync);
        }

        private async Task KillAllAsync()
        {
            await session.KillAllAndSteamAsync();
        }

        private async Task LaunchAllGamesAsync()
        {
            bool startedAny = false;
            foreach (ClientSlot slot in Slots)
            {
                if (NativeWindows.IsProcessAlive(slot.SteamPid, slot.SteamCreated))
                    continue;
                startedAny |= await session.StartSteam(slot);
            }
            // If this call started any Steam, games are not launched yet; a later call launches
            // them.
            if (startedAny)
            {
                SetActivity(LookupData.Hg());
                return;
            }
            var errors = new List<string>();
            foreach (ClientSlot slot in Slots)
            {
                // Errors are collected per slot so one failure does not stop the other launches.
                try { await session.LaunchGame(slot); } catch (Exception ex) { errors.Add(ex.Message); }
            }
            if (errors.Count > 0) throw new InvalidOperationException(string.Join(LookupData.Cz(), errors.Distinct()));
        }

        private async Task CheckForRestartAsync()
        {
            if (await InstallDetector.IsGameUpdatedSinceStartAsync())
            {
                SetActivity(LookupData.HH());
                App.RestartRequested = true;
                Close();
            }
        }

        private async Task RestartIfUpdatedAsync()
        {
            // Same as CheckForRestartAsync but without reporting an activity message.
            if (await InstallDetector.IsGameUpdatedSinceStartAsync())
            {
                App.RestartRequested = true;
                Close();
            }
        }

        private int GetFirstLineState(int number)
        {
            // A number with no matching slot yields 5.
            return Slots.FirstOrDefault(slot => slot.Number == number)?.LineState ?? 5;
        }

        private void FocusSlot2(int target)
        {
            // The task is not awaited, so this returns before the focus change completes.
            ChangeFocusAsync(target);
        }

        public sealed record ManaUnit(string Label, bool Percent);

        public sealed record FlaskRow(int Number, FlaskOptions Options)
        {
            /// <summary>
            /// For example, Number 3 gives the cl() prefix followed by "3".
            /// </summary>
            public string Key => LookupData.cl() + Number.ToString();
        }
    }
}
