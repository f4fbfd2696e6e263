using LastEpochMultiPilot.Core;

namespace Bootstrap;

/// <summary>
/// The assist half of the channel: the client's combat, interaction and flask settings go out
/// through SharedView 2048..4095, and the boss monitor state comes back through AckView 4096..6143.
/// Flags are bit sets, strings UTF-16 padded with NULs. The layout both sides read:
/// SharedView (the panel writes)
///   2048 ulong  tick stamp, written last; the game reads the block again when it changes
///   2056 uint   combat: 1 Enabled, 2 PreferBehind, 4 AvoidDanger
///   2060 float  combat radius
///   2064 5 x 16 skills by slot (slot 1 first): uint flags (1 Enabled, 2 ManaPercent,
///               4 FromBehind), float range, int cooldown in milliseconds, float minimum mana
///   2144 uint   interactions: 1 Enabled, 2 Run, 4 AfterCombat, 8 Chests, 16 Npcs, 32 Quests,
///               64 Shrines, 128 Nemesis
///   2148 float  interaction distance
///   2152 uint   flasks: 1 AutoUse, 2 SeekPotions, 4 DodgeToPotions
///   2156 int    health percentage below which a potion is drunk
///   2160 int    minimum flasks
///   2164 float  farthest potion distance
/// AckView (the game writes)
///   4096 ulong  boss state stamp, changed by the game with every new state
///   4104 int    history lines (0..5)
///   4108 int    hazard lines (0..6)
///   4112 int    hazard line of the phase in progress, -1 for none
///   4128 current ability (128 bytes), 4256 what it means (256), 4512 phase (128),
///   4640 history, 5 x 128, newest first, 5280 hazards, 6 x 128, one per phase
/// </summary>
public sealed partial class SharedStateClient
{
    const int SkillBytes = 16, LineBytes = 128, HistoryLines = 5, HazardLines = 6;
    /// <summary>
    /// The last stamp written; each write moves it on, so two in one millisecond still differ.
    /// </summary>
    ulong assistStamp;

    /// <summary>
    /// Sends the settings one client plays with; skills are expected one per slot, as
    /// Preferences.CombatFor leaves them.
    /// </summary>
    public void WriteAssist(CombatOptions combat, InteractionOptions interactions, FlaskOptions flasks)
    {
        var view = bridge.SharedView;
        view.Write(2056, Flags(combat.Enabled, combat.PreferBehind, combat.AvoidDanger));
        view.Write(2060, combat.Radius);
        foreach (var skill in combat.Skills)
        {
            var at = 2064 + (skill.Slot - 1) * SkillBytes;
            view.Write(at, Flags(skill.Enabled, skill.ManaPercent, skill.FromBehind));
            view.Write(at + 4, skill.Range);
            view.Write(at + 8, skill.CooldownMilliseconds);
            view.Write(at + 12, skill.MinimumMana);
        }
        view.Write(2144, Flags(interactions.Enabled, interactions.Run, interactions.AfterCombat, interactions.Chests,
            interactions.Npcs, interactions.Quests, interactions.Shrines, interactions.Nemesis));
        view.Write(2148, interactions.Distance);
        view.Write(2152, Flags(flasks.AutoUse, flasks.SeekPotions, flasks.DodgeToPotions));
        view.Write(2156, flasks.HealthBelow);
        view.Write(2160, flasks.MinimumFlasks);
        view.Write(2164, flasks.MaximumDistance);
        assistStamp = Math.Max(assistStamp + 1, (ulong)Environment.TickCount64);
        view.Write(2048, assistStamp);
    }

    /// <summary>
    /// The boss state the game last wrote; counts out of range are clamped.
    /// </summary>
    public BossState ReadBoss()
    {
        var view = bridge.AckView;
        string[] Lines(int offset, int count) =>
            Enumerable.Range(0, count).Select(line => bridge.ReadString(offset + line * LineBytes, LineBytes)).ToArray();
        return new BossState(
            view.ReadUInt64(4096),
            bridge.ReadString(4128, LineBytes),
            bridge.ReadString(4256, 2 * LineBytes),
            bridge.ReadString(4512, LineBytes),
            Lines(4640, Math.Clamp(view.ReadInt32(4104), 0, HistoryLines)),
            Lines(5280, Math.Clamp(view.ReadInt32(4108), 0, HazardLines)),
            view.ReadInt32(4112));
    }

    /// <summary>
    /// The first switch is bit 1, the next bit 2, and so on.
    /// </summary>
    internal static uint Flags(params bool[] switches) =>
        (uint)switches.Select((on, bit) => on ? 1 << bit : 0).Sum();
}

/// <summary>
/// What the boss monitor shows; CurrentHazard indexes Hazards, or is -1.
/// </summary>
public sealed record BossState(ulong Stamp, string Current, string Meaning, string Phase, string[] History, string[] Hazards, int CurrentHazard);
