using System;
using System.Collections.Generic;
using System.Linq;

namespace LastEpochMultiPilot.Core;

/// <summary>
/// Potion settings. AutoUse, SeekPotions and DodgeToPotions can differ per slot; the other three
/// are shared (see Preferences.FlasksFor).
/// </summary>
public sealed class FlaskOptions
{
    public bool AutoUse { get; set; }
    public bool SeekPotions { get; set; }
    public bool DodgeToPotions { get; set; }
    /// <summary>
    /// Health percentage (0..100) below which a potion is drunk.
    /// </summary>
    public int HealthBelow { get; set; } = 50;
    /// <summary>
    /// Potions kept in the belt before the character goes looking for more.
    /// </summary>
    public int MinimumFlasks { get; set; } = 1;
    /// <summary>
    /// Farthest a dropped potion may lie, in world units, to be fetched.
    /// </summary>
    public float MaximumDistance { get; set; } = 15;
}

/// <summary>
/// Names drawn over each player. Colours are Palette keys.
/// </summary>
public sealed class NameplateOptions
{
    /// <summary>
    /// A ComboBox item; the ComboBox stores Key as its SelectedValue.
    /// </summary>
    public sealed record FontOption(string Key, string Label);

    /// <summary>
    /// "default" comes first and means the overlay's own font.
    /// </summary>
    public static readonly FontOption[] Fonts =
    {
        new("default", "Default"),
        new("Segoe UI", "Segoe UI"),
        new("Consolas", "Consolas"),
        new("Georgia", "Georgia"),
    };

    /// <summary>
    /// RGB components from 0 to 1; the key order is the order the colour lists show.
    /// </summary>
    public static readonly Dictionary<string, double[]> Palette = new()
    {
        ["Blue"] = new[] { 0.25, 0.55, 1.0 },
        ["Green"] = new[] { 0.3, 0.85, 0.4 },
        ["Red"] = new[] { 0.95, 0.3, 0.3 },
        ["Orange"] = new[] { 1.0, 0.6, 0.2 },
        ["Yellow"] = new[] { 1.0, 0.9, 0.3 },
        ["Purple"] = new[] { 0.7, 0.45, 1.0 },
        ["Cyan"] = new[] { 0.3, 0.9, 0.95 },
        ["White"] = new[] { 1.0, 1.0, 1.0 },
    };

    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Size as a fraction; 1 is 100%.
    /// </summary>
    public float Scale { get; set; } = 1.0f;
    public string Font { get; set; } = "default";
    /// <summary>
    /// One entry per player, by slot order; a missing entry shows the plain player label.
    /// </summary>
    public string[] Aliases { get; set; } = Array.Empty<string>();
    public bool PerPlayer { get; set; }
    public string SharedColor { get; set; } = "Blue";
    public string[] PlayerColors { get; set; } = { "Blue", "Green", "Orange", "Purple" };
}

/// <summary>
/// Automatic fighting of one character. Copied per character through JSON, so every member is
/// a public settable property.
/// </summary>
public sealed class CombatOptions
{
    /// <summary>
    /// Skill bar slots of a character.
    /// </summary>
    public const int SkillCount = 5;

    public bool Enabled { get; set; } = true;
    public bool PreferBehind { get; set; }
    public bool AvoidDanger { get; set; } = true;
    /// <summary>
    /// Distance, in world units, within which enemies are attacked.
    /// </summary>
    public float Radius { get; set; } = 15;
    public List<CombatSkill> Skills { get; set; } = Enumerable.Range(1, SkillCount).Select(slot => new CombatSkill { Slot = slot }).ToList();

    /// <summary>
    /// Leaves exactly one skill for each slot 1..SkillCount, in slot order: null, duplicate and
    /// out-of-range entries are dropped (the first of a slot wins), missing slots get defaults.
    /// A second run finds nothing to change.
    /// </summary>
    public void UpgradeSkills()
    {
        var kept = (Skills ?? new())
            .Where(skill => skill is not null && skill.Slot is >= 1 and <= SkillCount)
            .GroupBy(skill => skill.Slot)
            .ToDictionary(group => group.Key, group => group.First());
        Skills = Enumerable.Range(1, SkillCount)
            .Select(slot => kept.GetValueOrDefault(slot) ?? new CombatSkill { Slot = slot })
            .ToList();
    }
}

/// <summary>
/// How one skill bar slot is used in combat.
/// </summary>
public sealed class CombatSkill
{
    public int Slot { get; set; }
    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Farthest target, in world units, the skill is cast at.
    /// </summary>
    public float Range { get; set; } = 10;
    public int CooldownMilliseconds { get; set; }
    /// <summary>
    /// Mana needed before casting; a percentage when ManaPercent is set, otherwise points.
    /// </summary>
    public float MinimumMana { get; set; }
    public bool ManaPercent { get; set; }
    /// <summary>
    /// Cast from behind the target when PreferBehind is on.
    /// </summary>
    public bool FromBehind { get; set; }
}

/// <summary>
/// Which objects followers use on their own, and how far they go for them.
/// </summary>
public sealed class InteractionOptions
{
    public bool Enabled { get; set; }
    /// <summary>
    /// Run instead of walk to the object.
    /// </summary>
    public bool Run { get; set; } = true;
    public float Distance { get; set; } = 10;
    /// <summary>
    /// Wait until nearby fighting is over before interacting.
    /// </summary>
    public bool AfterCombat { get; set; } = true;
    public bool Chests { get; set; } = true;
    public bool Npcs { get; set; }
    public bool Quests { get; set; } = true;
    public bool Shrines { get; set; } = true;
    public bool Nemesis { get; set; }
}

/// <summary>
/// What automatic loot picks up.
/// </summary>
public enum AutoLootMode
{
    AllVisible,
    SelectedTypes,
    Off,
}

public sealed class AutoLootOptions
{
    public AutoLootMode Mode { get; set; } = AutoLootMode.SelectedTypes;
    /// <summary>
    /// Picks up anything the loot filter shows.
    /// </summary>
    public bool PickUpVisible { get; set; }
    public List<LootCategory> SelectedTypes { get; set; } = new() { LootCategory.Gold, LootCategory.Potions, LootCategory.Keys, LootCategory.Uniques, LootCategory.Sets, LootCategory.Exalted };
    public float MaximumDistance { get; set; } = 20;
    public int MinimumGold { get; set; }
    public bool FinishCombat { get; set; } = true;
    public bool ReturnAfterLoot { get; set; } = true;
    /// <summary>
    /// Each follower loots on its own instead of waiting for the whole group.
    /// </summary>
    public bool IndependentLoot { get; set; }
    /// <summary>
    /// Uniques the clients target, each from its minimum legendary potential.
    /// </summary>
    public List<UniqueTargetRow> UniqueTargets { get; set; } = new();
}

public enum LootCategory
{
    Gold,
    Potions,
    Keys,
    Runes,
    Glyphs,
    Shards,
    Idols,
    Uniques,
    Sets,
    Exalted,
    Rares,
    Magic,
    Normal,
}

public enum MirrorMode
{
    None,
    All,
}

public enum CloseAction
{
    Ask,
    MinimizeToTray,
}

public enum ControllerKind
{
    Physical,
    HardwareHint,
}

public sealed class SlotPreferences
{
    public ControllerKind Controller { get; set; } = ControllerKind.HardwareHint;
}

/// <summary>
/// Files a client writes while it runs.
/// </summary>
public sealed class ClientState
{
    /// <summary>
    /// Live status file of the client; empty until one is written.
    /// </summary>
    public string StatusPath { get; set; } = string.Empty;
}
