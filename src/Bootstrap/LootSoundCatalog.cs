/*
 * Holds a fixed catalog of ten loot sound choices and maps saved ids to their positions. Only the
 * first five act as slot defaults: each of five slots keeps a saved id the catalog knows and
 * otherwise falls back to the choice at that slot's own index.
 */
using LastEpochMultiPilot;
using Resources;

namespace Bootstrap;

static class LootSoundCatalog {
	static readonly IReadOnlyList<LootSoundChoice> choices = Array.AsReadOnly(new LootSoundChoice[] {
		new(LookupData.GetString391(), LookupData.GetString392()),
		new(LookupData.GetString393(), LookupData.GetString394()),
		new(LookupData.GetString395(), LookupData.GetString396()),
		new(LookupData.GetString397(), LookupData.GetString398()),
		new(LookupData.GetString399(), LookupData.GetString400()),
		new(LookupData.GetString401(), LookupData.GetString402()),
		new(LookupData.GetString403(), LookupData.GetString404()),
		new(LookupData.GetString405(), LookupData.GetString406()),
		new(LookupData.GetString407(), LookupData.GetString408()),
		new(LookupData.GetString409(), LookupData.GetString410())
	});
	/// <summary>
	/// This is built after choices because static initializers run in text order. ToDictionary
	/// throws on a duplicate id, so ids must be distinct.
	/// </summary>
	static readonly Dictionary<string, int> ChoiceIndexes = Choices.Select((choice, index) => (choice.Id, index)).ToDictionary(pair => pair.Id, pair => pair.index, StringComparer.Ordinal);
	internal static IReadOnlyList<LootSoundChoice> Choices => choices;
	/// <summary>
	/// Null and unknown ids both map to 0, the first choice.
	/// </summary>
	internal static int GetIndex(string? id) => id is not null && ChoiceIndexes.TryGetValue(id, out var index) ? index : 0;
	internal static string[] GetChoiceIds() => Choices.Take(5).Select(choice => choice.Id).ToArray();
	internal static string ResolveSelection(int index, IReadOnlyList<string?>? selection) {
		// For example, index 7 clamps to 4. With a three-entry selection the candidate is null, so
		// Choices[4].Id is returned.
		index = Math.Clamp(index, 0, 4);
		var candidate = selection is not null && index < selection.Count ? selection[index] : null;
		return candidate is not null && ChoiceIndexes.ContainsKey(candidate) ? candidate : Choices[index].Id;
	}
	internal static string[] ResolveSelections(IReadOnlyList<string?>? selection) => Enumerable.Range(0, 5).Select(slot => ResolveSelection(slot, selection)).ToArray();
}
