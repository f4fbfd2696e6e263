/*
 * Defines the per-client record and the saved user settings for running several game clients
 * together. ClientSlot holds one client's status texts, process ids and last input and world
 * readings; its property setters pass through Set, and setters that feed computed flags also call
 * Changed for extra names. Preferences is a settings object: global options plus per-slot
 * dictionaries that FlasksFor and CombatFor fill on first use. Two version counters gate one-time
 * upgrades of stored bindings, so UpgradeActionDefaults and UpgradeShortcutDefaults change data
 * only once each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LastEpochMultiPilot.Core;

namespace LastEpochMultiPilot;

/// <summary>
/// One client being run, identified by its number; slot 1 gets a different Role from every other
/// slot.
/// </summary>
public sealed class ClientSlot : Observable
{
    string recoveryStatus = Resources.LookupData.BH();
    string assistStatus = Resources.LookupData.BH();
    string lootStatus = Resources.LookupData.iB();
    /// <summary>
    /// Unlike the status fields above, this and the next three are set in the constructor, not by
    /// an initializer.
    /// </summary>
    string flaskStatus;
    int lineState;
    int number;

    public ClientSlot(int number)
    {
        this.number = number;
        flaskStatus = Resources.LookupData.BN();
        followStatus = Resources.LookupData.BH();
        controllerStatus = Resources.LookupData.BF();
        steamSignInStatus = Resources.LookupData.eu();
        SteamLogDirectory = Resources.LookupData.s();
        // The profile folder is fixed at construction from Key, under a profiles folder in the
        // default data root, so it never follows later changes.
        ProfilePath = Path.Combine(SessionHost.DefaultDataRoot, "profiles", Key);
    }

    public string RecoveryStatus { get => recoveryStatus; set => Set(ref recoveryStatus, value, Resources.LookupData.iC()); }
    public string AssistStatus { get => assistStatus; set => Set(ref assistStatus, value, Resources.LookupData.ic()); }
    public string LootStatus { get => lootStatus; set => Set(ref lootStatus, value, Resources.LookupData.iD()); }
    public string FlaskStatus { get => flaskStatus; set => Set(ref flaskStatus, value, Resources.LookupData.id()); }
    /// <summary>
    /// LineState bypasses Set, so changing it raises no change notice.
    /// </summary>
    public int LineState { get => lineState; set => lineState = value; }
    public int Number => number;
    /// <summary>
    /// The lookup prefix followed by the number: slot 3 gives that prefix with 3 appended, which
    /// also names the profile folder and the Accounts entry.
    /// </summary>
    public string Key => Resources.LookupData.cl() + Number;
    public string Role => Number == 1 ? Resources.LookupData.ie() : Resources.LookupData.iE();

    string status = Resources.LookupData.eQ();
    public string Status { get => status; set => Set(ref status, value, Resources.LookupData.iF()); }
    string detail = Resources.LookupData.ib();
    public string Detail { get => detail; set => Set(ref detail, value, Resources.LookupData.@if()); }
    string followStatus;
    public string FollowStatus { get => followStatus; set => Set(ref followStatus, value, Resources.LookupData.iG()); }
    string controllerStatus;
    public string ControllerStatus { get => controllerStatus; set => Set(ref controllerStatus, value, Resources.LookupData.ig()); }
    private bool busy;
    /// <summary>
    /// CanAct, CanLaunchGame and CanForceKill read busy but have no setter of their own, so the
    /// four extra Changed calls after Set are the only notices raised for anything besides busy
    /// itself.
    /// </summary>
    public bool Busy
    {
        get => busy;
        set
        {
            Set(ref busy, value, Resources.LookupData.iH());
            Changed(Resources.LookupData.ih());
            Changed(Resources.LookupData.iI());
            Changed(Resources.LookupData.ii());
            Changed(Resources.LookupData.iJ());
        }
    }
    public bool CanAct => !Busy;
    bool steamSignedIn;
    public bool SteamSignedIn { get => steamSignedIn; set => Set(ref steamSignedIn, value, Resources.LookupData.ij()); }
    string steamSignInStatus;
    public string SteamSignInStatus { get => steamSignInStatus; set => Set(ref steamSignInStatus, value, Resources.LookupData.iK()); }
    private bool allSteamReady;
    /// <summary>
    /// Reports two of the same extra names as Busy, since CanLaunchGame reads both flags.
    /// </summary>
    public bool AllSteamReady
    {
        get => allSteamReady;
        set
        {
            Set(ref allSteamReady, value, Resources.LookupData.ik());
            Changed(Resources.LookupData.iI());
            Changed(Resources.LookupData.ii());
        }
    }
    public bool CanLaunchGame => !Busy && AllSteamReady;
    public bool CanLaunch => CanLaunchGame;
    /// <summary>
    /// Needs a nonzero process id, not a live process; Running is the check that also verifies
    /// liveness.
    /// </summary>
    public bool CanForceKill => !Busy && GamePid > 0;
    private bool followEnabled = true;
    public bool FollowEnabled { get => followEnabled; set => Set(ref followEnabled, value, Resources.LookupData.iL()); }
    public int SteamPid { get; set; }
    public long SteamCreated { get; set; }
    int gamePid;
    /// <summary>
    /// The extra Changed call lets flags derived from the pid, such as CanForceKill, be re-read.
    /// </summary>
    public int GamePid { get => gamePid; set { Set(ref gamePid, value, Resources.LookupData.ei()); Changed(Resources.LookupData.iJ()); } }
    public long GameCreated { get; set; }
    public string LogDirectory { get; set; } = Resources.LookupData.s();
    public Bootstrap.SharedStateClient Channel { get; set; }
    public DateTime LastLaunch { get; set; }
    public string SteamLogDirectory { get; set; }
    public float LastStickX { get; set; }
    public float LastStickY { get; set; }
    public ushort LastButtons { get; set; }
    public float WorldX { get; set; }
    public float WorldZ { get; set; }
    public ulong Zone { get; set; }
    /// <summary>
    /// Set once this program has opened a handle to the slot's game process.
    /// </summary>
    public bool Owned { get; set; }
    /// <summary>
    /// The game process is alive; the creation time guards against a reused process id.
    /// </summary>
    public bool Running => GamePid > 0 && Bootstrap.NativeWindows.IsProcessAlive(GamePid, GameCreated);
    /// <summary>
    /// The client's own folder in the data folder, named after Key (see GameProfile).
    /// </summary>
    public string ProfilePath { get; }
    /// <summary>
    /// Each slot owns its own ClientState, created with the slot and never replaced.
    /// </summary>
    public ClientState State { get; } = new();
}

/// <summary>
/// Saved settings: global options plus per-slot entries that are created lazily by FlasksFor and
/// CombatFor.
/// </summary>
public sealed class Preferences
{
    public GameHudOptions GameHud { get; set; } = new();

    public Dictionary<int, FlaskOptions> CharacterFlasks { get; set; } = new();

    /// <summary>
    /// Returns the slot's stored flask options, creating them on first request, then copies the
    /// shared thresholds into them on every call.
    /// </summary>
    public FlaskOptions FlasksFor(int slot)
    {
        if (!CharacterFlasks.TryGetValue(slot, out var flasks))
        {
            // Slot 1 always starts with all three switches off; other slots copy the global
            // switches. With Flasks.AutoUse true, slot 3 starts with AutoUse true and slot 1 with
            // false.
            flasks = new FlaskOptions
            {
                AutoUse = slot > 1 && Flasks.AutoUse,
                SeekPotions = slot > 1 && Flasks.SeekPotions,
                DodgeToPotions = slot > 1 && Flasks.DodgeToPotions
            };
            // Stored once, so later changes to the global switches do not reach this slot, while
            // the three thresholds below do.
            CharacterFlasks[slot] = flasks;
        }
        // HealthBelow, MinimumFlasks and MaximumDistance always come from the global Flasks,
        // overwriting any per-slot values.
        flasks.HealthBelow = Flasks.HealthBelow;
        flasks.MinimumFlasks = Flasks.MinimumFlasks;
        flasks.MaximumDistance = Flasks.MaximumDistance;
        return flasks;
    }

    public FlaskOptions Flasks { get; set; } = new();
    public bool StatusLines { get; set; } = true;
    public bool CatchUpMobility { get; set; } = true;
    public float CatchUpDistance { get; set; } = 20;
    public bool FocusAliveOnDeath { get; set; } = true;
    public List<LineStyle> LineStyles { get; set; } = LineStyle.Defaults();
    public NameplateOptions Nameplates { get; set; } = new();
    public bool HighlightLoot { get; set; } = true;
    public bool PrivacyMode { get; set; }
    public Dictionary<int, int> JobWorkerLimits { get; set; } = new();
    public bool AutoRespawn { get; set; }
    public bool WarpAfterRespawn { get; set; }
    public Dictionary<int, CombatOptions> CharacterCombat { get; set; } = new();

    /// <summary>
    /// Returns the character's combat options, seeding a new entry from the global Combat settings
    /// on first request.
    /// </summary>
    public CombatOptions CombatFor(int number)
    {
        if (!CharacterCombat.TryGetValue(number, out var options))
        {
            // The JSON round trip gives a separate copy, so editing one character's options leaves
            // Combat and the other characters untouched; a null result falls back to fresh
            // defaults.
            options = System.Text.Json.JsonSerializer.Deserialize<CombatOptions>(
                          System.Text.Json.JsonSerializer.Serialize(Combat)) ?? new CombatOptions();
            // Character 1 starts with combat off, like slot 1 for flasks.
            if (number == 1) options.Enabled = false;
            CharacterCombat[number] = options;
        }
        // Runs on every lookup, stored entries included, not only on creation.
        options.UpgradeSkills();
        return options;
    }

    public CombatOptions Combat { get; set; } = new();
    public InteractionOptions Interactions { get; set; } = new();
    public AutoLootOptions AutoLoot { get; set; } = new();
    public bool PickupRare { get; set; }
    public bool RunToLoot { get; set; }
    public int ActionDefaultsVersion { get; set; }
    public void UpgradeActionDefaults()
    {
        // Versions 0 and 1 run the upgrade; setting 2 at the end stops any repeat.
        if (ActionDefaultsVersion >= 2) return;
        foreach (var binding in ActionBindings)
        {
            // Matches a stored binding to a default by Button and Trigger together; bindings with
            // no match or an empty default keyboard key are left as they are.
            var defaultBinding = ActionBinding.Defaults().FirstOrDefault(value =>
                value.Button == binding.Button && value.Trigger == binding.Trigger);
            if (defaultBinding == null || string.IsNullOrEmpty(defaultBinding.Keyboard)) continue;
            binding.Name = defaultBinding.Name;
            // A keyboard key already chosen is kept; only blank ones get the default and are
            // marked Shared.
            if (string.IsNullOrWhiteSpace(binding.Keyboard))
            {
                binding.Keyboard = defaultBinding.Keyboard;
                binding.Shared = true;
            }
        }
        ActionDefaultsVersion = 2;
    }

    public int ShortcutDefaultsVersion { get; set; }
    public void UpgradeShortcutDefaults()
    {
        // Replaces one stored controller value with the current default once, then bumps the
        // version so a user's later choice of that value survives.
        if (ShortcutDefaultsVersion >= 1) return;
        if (WarpController == Resources.LookupData.@as())
            WarpController = Resources.LookupData.aS();
        ShortcutDefaultsVersion = 1;
    }
    public string WarpKeyboard { get; set; } = Resources.LookupData.bw();
    public string WarpController { get; set; } = Resources.LookupData.aS();
    public string FocusHomeBinding { get; set; } = Resources.LookupData.dz();
    public string FocusNextBinding { get; set; } = Resources.LookupData.EA();
    public string FocusPreviousBinding { get; set; } = Resources.LookupData.Ea();
    public bool WrapFocusNext { get; set; } = true;
    public bool WrapFocusPrevious { get; set; } = true;
    public bool DirectControllerFocus { get; set; }
    public string FollowerDisplayKey { get; set; } = Resources.LookupData.s();
    public int FollowerWindowGap { get; set; }
    public bool ControllerSmartFocus { get; set; } = true;
    public bool MirrorActions { get; set; }
    public List<ActionBinding> ActionBindings { get; set; } = ActionBinding.Defaults();
    public string SteamPath { get; set; } = Resources.LookupData.s();
    public string GamePath { get; set; } = Resources.LookupData.s();
    /// <summary>
    /// Starts at two clients, while Slots below is seeded with four entries.
    /// </summary>
    public int ClientCount { get; set; } = 2;
    public double FollowDistance { get; set; } = 2.5;
    public int TargetFps { get; set; } = 60;
    public bool SmartFocus { get; set; } = true;
    public bool KeepActive { get; set; } = true;
    public bool HoverFocus { get; set; }
    public bool PhysicalController { get; set; }
    public int ControllerIndex { get; set; }
    public bool AutoTransitions { get; set; } = true;
    /// <summary>
    /// Steam account name per slot Key.
    /// </summary>
    public Dictionary<string, string> Accounts { get; set; } = new();
    public bool StartWithWindows { get; set; }
    public CloseAction CloseBehavior { get; set; }
    public bool CheckUpdatesAtLaunch { get; set; } = true;
    public bool AutomaticUpdates { get; set; }
    public bool AccountTracking { get; set; }
    /// <summary>
    /// One entry per slot, slot 1 first.
    /// </summary>
    public List<SlotPreferences> Slots { get; set; } = new() { new(), new(), new(), new() };
    public MirrorMode MirrorPreference { get; set; }
    /// <summary>
    /// The mirror switch, stored once as MirrorActions, which NeedsControllerAccess reads.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public bool MirrorClients { get => MirrorActions; set => MirrorActions = value; }
    /// <summary>
    /// Automatic loot runs whenever a mode other than Off is chosen.
    /// </summary>
    public bool AutomaticLoot => AutoLoot.Mode != AutoLootMode.Off;
}
