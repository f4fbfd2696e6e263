using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Bootstrap;
using Resources;
using Button = System.Windows.Controls.Button;

namespace LastEpochMultiPilot {
    public partial class MainWindow : System.Windows.Window {
        /// <summary>
        /// Runs inside Guard, so a failure ends up in ActionError instead of escaping this async
        /// void handler.
        /// </summary>
        private async void OnBossMonitorClick(object sender, RoutedEventArgs e) {
            await Guard(StartBossMonitor);
        }

        /// <summary>
        /// Brings the game of slotNumber to the foreground. When SmartFocus allows, it pairs that
        /// game with the current or last focused one. The context is filled before the guards
        /// because its predicates read these fields.
        /// </summary>
        private async Task ChangeFocusCoreAsync(int slotNumber) {
            FocusChangeContext context = new FocusChangeContext();
            context.slotNumber = slotNumber;
            context.Owner = this;
            // Nothing has changed yet when this returns: while another focus change is in flight,
            // in preview, or when the license disallows runtime.
            if (windowTransition || preview || !CustomerLicense.AllowsRuntime) {
                return;
            }
            ClientSlot focused = Slots.FirstOrDefault(context.IsTargetSlot);
            // Liveness checks both pid and creation time, so a reused pid of an exited game does
            // not count.
            if (focused == null || !NativeWindows.IsProcessAlive(focused.GamePid, focused.GameCreated)) {
                return;
            }
            context.foregroundPid = NativeWindows.GetForegroundProcessId();
            // The game holding the foreground wins, then the last focused slot. Either may be the
            // target itself.
            ClientSlot secondary = Slots.FirstOrDefault(context.IsForegroundGame) ?? Slots.FirstOrDefault(context.IsLastFocused);
            // Captured before the first await. Both switch paths get HasFocusVersionChanged to
            // compare against it.
            context.focusVersion = FocusCycleHook.UserFocusSelectionVersion;
            EndLootHudEdit();
            // Set before any await, so a re-entrant call returns at the guard above. The finally
            // block clears it and the transition set on every path.
            windowTransition = true;
            focusTransitionSlots.Add(focused.Number);
            if (secondary != null) {
                focusTransitionSlots.Add(secondary.Number);
            }
            try {
                ReleaseFocusAutomation(focused);
                // ReferenceEquals skips a second release when the secondary is the target.
                if (secondary != null && !ReferenceEquals(secondary, focused)) {
                    ReleaseFocusAutomation(secondary);
                }
                bool done;
                // Paired focus needs a distinct, still-running secondary. Otherwise a plain switch
                // is used.
                if (preferences.SmartFocus && secondary != null && !ReferenceEquals(secondary, focused) && NativeWindows.IsProcessAlive(secondary.GamePid, secondary.GameCreated)) {
                    done = (await NativeWindows.FocusPairAsync(secondary.GamePid, focused.GamePid, focusLifetime.Token, context.HasFocusVersionChanged)).Focused;
                } else {
                    // With no secondary slot, the previous foreground pid is passed in its place.
                    // The fourth argument tells whether this window held the foreground.
                    done = await NativeWindows.SwitchToProcessAsync(focused.GamePid, context.foregroundPid, secondary?.GamePid ?? context.foregroundPid, context.foregroundPid == Environment.ProcessId, context.HasFocusVersionChanged);
                }
                // Success needs a true result and the target owning the foreground. Otherwise
                // lastFocusedSlot and the tag stay as they were.
                if (done && NativeWindows.GetForegroundProcessId() == focused.GamePid) {
                    lastFocusedSlot = focused.Number;
                    hoverSince = Environment.TickCount64;
                    SetActivity(LookupData.Hl() + focused.Key);
                    ShowFocusTag(focused);
                }
            } catch (OperationCanceledException) {
            } catch (Exception ex) {
                // Cancellation is caught above with no log or message. Other failures are logged,
                // appended as one line under DataRoot when a session exists, and shown as
                // activity.
                CustomerLicense.LogError(LookupData.HM(), ex);
                // Writing that line is best effort. An I/O error is dropped so the activity
                // message still appears.
                try {
                    if (session != null) {
                        string path = Path.Combine(session.DataRoot, LookupData.ea(), LookupData.Hm());
                        string line = DateTimeOffset.Now.ToString(LookupData.Cp()) + LookupData.HN() + secondary?.Number + LookupData.Hn() + context.slotNumber + LookupData.u() + ex.Message + LookupData.Z();
                        File.AppendAllText(path, line);
                    }
                } catch {
                }
                SetActivity(ex.Message);
            } finally {
                // Slots still in transition are reset to neutral unless focusLifetime was
                // cancelled.
                if (!focusLifetime.IsCancellationRequested) {
                    foreach (ClientSlot slot in Slots.Where(context.IsInTransition)) {
                        NeutralFocusClient(slot);
                    }
                }
                focusTransitionSlots.Clear();
                windowTransition = false;
            }
        }

        private async Task CheckCustomerUpdatesAsync(bool showMessages) {
            // Disabled for the whole check so a second click cannot start another. The finally
            // block re-enables it even after a failure.
            updateAction.IsEnabled = false;
            try {
                await customerUpdates.CheckAndDownloadAsync(preferences.AutomaticUpdates);
                RefreshLicenseUi();
                // A silent check still reports once an update is Ready.
                if (showMessages || customerUpdates.Ready) {
                    SetActivity(customerUpdates.Message);
                }
            } catch (Exception ex) {
                CustomerLicense.LogError(LookupData.HO(), ex);
                if (showMessages) {
                    SetActivity(LookupData.Ho());
                }
            } finally {
                updateAction.IsEnabled = true;
            }
        }

        private async void OnForceKillClick(object sender, RoutedEventArgs e) {
            ForceKillHandler handler = new ForceKillHandler();
            handler.Owner = this;
            if (session == null) {
                return;
            }
            // A Tag that is not a ClientSlot yields null and ends here. A Busy slot is not killed
            // again.
            handler.slot = ((Button)sender).Tag as ClientSlot;
            if (handler.slot == null || handler.slot.Busy) {
                return;
            }
            ReleaseFocusAutomation(handler.slot);
            await Guard(handler.ForceKillAsync);
        }

        private async void OnLaunchClick(object sender, RoutedEventArgs e) {
            LaunchHandler context = new LaunchHandler();
            context.Owner = this;
            if (session == null) {
                return;
            }
            context.slot = ((Button)sender).Tag as ClientSlot;
            if (context.slot == null) {
                return;
            }
            await Guard(context.LaunchAsync);
        }

        private async Task Guard(Func<Task> action) {
            // The previous error is hidden first. Any exception, cancellation included, is shown
            // and not rethrown, so the async void handlers awaiting this never leak it.
            ActionError.Visibility = Visibility.Collapsed;
            try {
                await action();
            } catch (Exception ex) {
                SetActivity(ex.Message);
                ActionError.Text = ex.Message;
                ActionError.Visibility = Visibility.Visible;
            }
        }

        private async Task StartCustomerServicesAsync() {
            if (preview) {
                return;
            }
            await CustomerLicense.InitializeAsync();
            RefreshLicenseUi();
            nextOnlineCheck = DateTimeOffset.UtcNow.AddMinutes(15d);
            nextUpdateCheck = DateTimeOffset.UtcNow.AddHours(4d);
            customerTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30d) };
            customerTimer.Tick += OnRefreshTick;
            customerTimer.Start();
            if (CustomerBuild.IsCustomer && preferences.CheckUpdatesAtLaunch) {
                // Not awaited, so startup continues. The task is kept in updateCheck and stays
                // quiet unless an update is Ready.
                updateCheck = CheckCustomerUpdatesAsync(false);
            }
        }

        private async void OnKillAllClick(object sender, RoutedEventArgs e) {
            if (session == null) {
                return;
            }
            Button button = (Button)sender;
            // Stays disabled until the kill ends. Warps are cancelled and automation released
            // before it starts.
            button.IsEnabled = false;
            CancelWarps();
            foreach (ClientSlot slot in Slots) {
                ReleaseFocusAutomation(slot);
            }
            try {
                await Guard(KillAllAsync);
            } finally {
                button.IsEnabled = true;
            }
        }

        private async void OnLaunchAllClick(object sender, RoutedEventArgs e) {
            if (session == null) {
                return;
            }
            await Guard(LaunchAllGamesAsync);
        }

        private async void OnMirrorChanged(object sender, RoutedEventArgs e) {
            if (!ready) {
                return;
            }
            // A null IsChecked counts as off.
            preferences.MirrorActions = MirrorEnabled.IsChecked.GetValueOrDefault();
            session?.SavePreferences();
            await PrepareAccess();
        }

        private async void OnPhysicalChanged(object sender, RoutedEventArgs e) {
            if (!ready) {
                return;
            }
            preferences.PhysicalController = MainPhysical.IsChecked.GetValueOrDefault();
            // SelectedIndex is -1 with no selection, and Math.Max stores 0 instead.
            preferences.ControllerIndex = Math.Max(0, PhysicalSource.SelectedIndex);
            session?.SavePreferences();
            await Guard(RestartControllers);
            if (preferences.PhysicalController) {
                await Guard(CheckForRestartAsync);
            }
        }

        private async Task PrepareAccess() {
            if (NeedsControllerAccess) {
                await Guard(RestartIfUpdatedAsync);
            }
        }
    }
}
