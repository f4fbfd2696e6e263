/*
 * Describes one drawable line kind: an id that picks its display name, an on/off flag and a color
 * key. The two settable values go through Observable's Set. Defaults builds the eleven stock
 * styles, and DrawingColor turns the color key into a WPF color through Palette.
 */
using System.Windows.Media;
using System.Text.Json.Serialization;
using Resources;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace LastEpochMultiPilot;

public sealed class LineStyle : Observable {
	public int Id { get; set; }
	bool enabled = true;
	public bool Enabled { get => enabled; set => Set(ref enabled, value); }
	/// <summary>
	/// Starts as the first stock color key, the one Defaults gives id 0.
	/// </summary>
	string color = LookupData.GetString420();
	public string Color { get => color; set => Set(ref color, value); }
	/// <summary>
	/// The id is clamped into Names, so Id -1 shows Names[0] and Id 20 shows Names[10].
	/// </summary>
	public string Name => Names[Math.Clamp(Id, 0, Names.Length - 1)];
	/// <summary>
	/// Each id is its color's position in this array, 0 through 10, matching the eleven entries of
	/// Names.
	/// </summary>
	public static List<LineStyle> Defaults() => new[] { LookupData.GetString420(), LookupData.TextEntry851(), LookupData.TextEntry852(), LookupData.TextEntry853(), LookupData.TextEntry854(), LookupData.TextEntry855(), LookupData.GetString419(), LookupData.GetString418(), LookupData.GetString442(), LookupData.CachedString170(), LookupData.TextEntry856() }.Select((color, id) => new LineStyle { Id = id, Color = color }).ToList();
	public static readonly string[] Names = { LookupData.TextEntry858(), LookupData.TextEntry859(), LookupData.TextEntry860(), LookupData.TextEntry861(), LookupData.TextEntry862(), LookupData.TextEntry863(), LookupData.CachedString125(), LookupData.CachedString124(), LookupData.TextEntry864(), LookupData.TextEntry865(), LookupData.TextEntry866() };
	public static readonly Dictionary<string, string> Palette = new() { [LookupData.GetString420()] = LookupData.TextEntry857(), [LookupData.TextEntry851()] = LookupData.TextEntry867(), [LookupData.TextEntry852()] = LookupData.TextEntry868(), [LookupData.TextEntry853()] = LookupData.TextEntry869(), [LookupData.TextEntry854()] = LookupData.TextEntry870(), [LookupData.TextEntry855()] = LookupData.TextEntry871(), [LookupData.GetString419()] = LookupData.TextEntry872(), [LookupData.GetString418()] = LookupData.TextEntry873(), [LookupData.GetString442()] = LookupData.TextEntry874(), [LookupData.TextEntry856()] = LookupData.TextEntry875(), [LookupData.CachedString170()] = LookupData.TextEntry876() };
	/// <summary>
	/// A color key missing from Palette falls back to the value Palette holds for the first stock
	/// key. JsonIgnore keeps this derived value out of serialized settings.
	/// </summary>
	[JsonIgnore] public Color DrawingColor => (Color)ColorConverter.ConvertFromString(Palette.GetValueOrDefault(Color, LookupData.TextEntry857()));
}
