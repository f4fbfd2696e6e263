/*
 * Pairs a loot sound id with its display name.
 */
namespace LastEpochMultiPilot;

public sealed record LootSoundChoice(string Id, string Name);
