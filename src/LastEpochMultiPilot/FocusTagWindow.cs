using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bootstrap;
using LastEpochMultiPilot.Core;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace LastEpochMultiPilot;

// Small pill at the top centre of a game window that names the focused player, so players can
// spot at a glance which window the mouse and keyboard are currently reaching.
internal sealed class FocusTagWindow : GameHudWindow
{
    private readonly TextBlock text;

    internal FocusTagWindow()
    {
        text = new TextBlock
        {
            FontFamily = new FontFamily(global::Resources.LookupData.TextEntry826()),
            FontSize = 27,
            FontWeight = FontWeights.SemiBold,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
            TextAlignment = TextAlignment.Center
        };
        var card = new Border
        {
            CornerRadius = new CornerRadius(9),
            Background = new SolidColorBrush(Color.FromArgb(205, 12, 18, 27)),
            Padding = new Thickness(19, 6, 19, 8),
            Child = text,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        Content = card;
    }

    internal void Update(nint game, ScreenArea area, string player, Color color, NameplateOptions nameplates, double opacity)
    {
        text.Text = player + global::Resources.LookupData.TextEntry827();
        // The nameplate font, where "default" keeps the tag's own, and the nameplate size, which
        // scales the text and the tag around it.
        var font = nameplates.Font == "default" ? global::Resources.LookupData.TextEntry826() : nameplates.Font;
        if (text.FontFamily.Source != font)
        {
            text.FontFamily = new FontFamily(font);
        }
        text.FontSize = 27 * nameplates.Scale;
        // A new brush is created only when the colour actually changes.
        if (text.Foreground is not SolidColorBrush current || current.Color != color)
        {
            text.Foreground = new SolidColorBrush(color);
        }
        // The 620 DIP width is converted to pixels and kept 8 px inside each side. At scale 1.5 in
        // an 800 px client, 930 becomes 784 and the tag starts at x + 8.
        int width = Math.Min((int)(620 * area.Scale * nameplates.Scale), Math.Max(1, area.Width - 16));
        int height = Math.Min((int)(66 * area.Scale * nameplates.Scale), area.Height);
        // The 22 DIP top gap shrinks as needed so the tag never runs past the bottom of the client
        // area.
        Display(game, area.X + (area.Width - width) / 2,
            area.Y + Math.Min((int)(22 * area.Scale), Math.Max(0, area.Height - height)), width, height, opacity);
    }
}
