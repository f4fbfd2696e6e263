/*
 * Holds loot-overlay settings with their defaults. Normalize repairs loaded values so every number
 * is in range, layout stays inside the 0 to 1 area, and the tier filter is a known one; Keeps then
 * uses the settings to filter pickups.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LastEpochMultiPilot;

public sealed class GameHudOptions
{
    private bool targetedOnly;
    public bool FocusTag { get; set; } = true;
    public bool LootHistory { get; set; } = true;
    /// <summary>
    /// TargetedOnly and HealthPotionPickups default to false through their backing fields, unlike
    /// the true defaults around them.
    /// </summary>
    public bool TargetedOnly { get => targetedOnly; set => targetedOnly = value; }
    public bool UniqueLootSounds { get; set; } = true;
    public double LootSoundVolume { get; set; } = 0.65;
    /// <summary>
    /// Defaults to every choice id LootSoundCatalog offers; Normalize resolves stored selections
    /// through the same catalog.
    /// </summary>
    public string[] LootLpSounds { get; set; } = Bootstrap.LootSoundCatalog.GetChoiceIds();
    public double NonLpOpacity { get; set; } = 0.55;
    public bool LootAnimations { get; set; } = true;
    private bool healthPotionPickups;
    public bool HealthPotionPickups { get => healthPotionPickups; set => healthPotionPickups = value; }
    public bool ExaltedDetails { get; set; } = true;
    /// <summary>
    /// Defaults to the first entry of TierFilters.
    /// </summary>
    public string ExaltedTierFilter { get; set; } = Resources.LookupData.ak();
    public int ExaltedMinimumAffixes { get; set; } = 1;
    /// <summary>
    /// Position and size are fractions between 0 and 1, which Normalize enforces.
    /// </summary>
    public double LootX { get; set; } = 0.7;
    public double LootY { get; set; } = 0.17;
    public double LootWidth { get; set; } = 0.28;
    public double LootHeight { get; set; } = 0.27;

    /// <summary>
    /// Width and height are clamped first because they bound X and Y, which keeps the box inside
    /// the area. Example: with LootWidth 0.5 and LootX 0.7, LootX becomes 0.5.
    /// </summary>
    public void Normalize()
    {
        LootSoundVolume = Clamp(LootSoundVolume, 0, 1, 0.65);
        LootLpSounds = Bootstrap.LootSoundCatalog.ResolveSelections(LootLpSounds);
        NonLpOpacity = Clamp(NonLpOpacity, 0, 1, 0.55);
        // Only the two non-default filters are kept as they are; any other value, null included,
        // becomes the default.
        ExaltedTierFilter = ExaltedTierFilter == Resources.LookupData.aL() || ExaltedTierFilter == Resources.LookupData.al() ? ExaltedTierFilter : Resources.LookupData.ak();
        // Keeps ExaltedMinimumAffixes within 1 to 4, so Keeps never demands zero affixes.
        ExaltedMinimumAffixes = Math.Clamp(ExaltedMinimumAffixes, 1, 4);
        LootWidth = Clamp(LootWidth, 0.12, 1, 0.28);
        LootHeight = Clamp(LootHeight, 0.1, 1, 0.27);
        LootX = Clamp(LootX, 0, 1 - LootWidth, 0.7);
        LootY = Clamp(LootY, 0, 1 - LootHeight, 0.17);
    }

    /// <summary>
    /// The exalted tier filters, the default first.
    /// </summary>
    internal static string[] TierFilters => new[] { Resources.LookupData.ak(), Resources.LookupData.aL(), Resources.LookupData.al() };

    /// <summary>
    /// Whether the loot history shows a pickup. With TargetedOnly only targeted ones show; health
    /// potions show with HealthPotionPickups, and exalted items with ExaltedDetails when at least
    /// ExaltedMinimumAffixes of their affixes meet the chosen tier filter.
    /// </summary>
    internal bool Keeps(Bootstrap.LootPickup pickup) => (!TargetedOnly || pickup.Targeted) && pickup.Kind switch
    {
        Bootstrap.LootPickupKind.HealthPotion => HealthPotionPickups,
        Bootstrap.LootPickupKind.Exalted => ExaltedDetails
            && pickup.ExaltedAffixes[Math.Max(0, Array.IndexOf(TierFilters, ExaltedTierFilter))] >= ExaltedMinimumAffixes,
        _ => true
    };

    /// <summary>
    /// NaN or infinity becomes the fallback before clamping, so the fallback is clamped as well.
    /// </summary>
    private static double Clamp(double value, double min, double max, double fallback) => Math.Clamp(double.IsFinite(value) ? value : fallback, min, max);
}
