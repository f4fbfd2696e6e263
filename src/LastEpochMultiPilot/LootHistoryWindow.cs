/*
 * Shows the recent loot list as a HUD window whose position and size are stored in the options as
 * fractions of a screen area. SetRows rebuilds the visible list from up to 12 entries and reuses
 * row views from a keyed cache. Update records the target area and game handle, and switches the
 * edit look when edit mode changes. It then refreshes row ages and turns the fractional bounds
 * into clamped pixels for Display. In edit mode a header with a move thumb and a finish button and
 * a bottom-right resize thumb appear. Dragging them rewrites the fractions through ChangeBounds,
 * and the save callback runs once each drag ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Bootstrap;
using Resources;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using Color = System.Windows.Media.Color;

namespace LastEpochMultiPilot;

sealed class LootHistoryWindow : GameHudWindow
{
    readonly Border panel;
    readonly StackPanel rows;
    /// <summary>
    /// Row views keyed by event key or a fallback key; they outlive the list shown, so a row keeps
    /// its age and running animation across calls to SetRows.
    /// </summary>
    readonly Dictionary<string, LootEntryView> rowCache = [];
    readonly Thumb move;
    readonly Thumb resize;
    readonly Grid editHeader;
    readonly TextBlock empty;
    readonly Action save;
    readonly Action finishEdit;
    readonly GameHudOptions options;
    /// <summary>
    /// Last area and game passed to Update; ChangeBounds needs both to redraw while dragging.
    /// </summary>
    ScreenArea area;
    nint game;
    /// <summary>
    /// Current edit state; Update compares against it so the edit look is rebuilt only on a change.
    /// </summary>
    bool showingEdit;
    readonly Brush editBorder =
        new SolidColorBrush(Color.FromRgb(0xa6, 0x82, 0xe3));
    readonly Brush editBackground =
        new SolidColorBrush(Color.FromArgb(0xda, 12, 18, 27));

    internal LootHistoryWindow(
        GameHudOptions options,
        Action save,
        Action finishEdit)
    {
        this.options = options;
        this.save = save;
        this.finishEdit = finishEdit;
        rows = new()
        {
            Margin = new(0, 3, 0, 3)
        };
        var layout = new Grid();
        // Row 0 sizes to the edit header, so it takes no space while the header is collapsed; row
        // 1 takes the rest for the list.
        layout.RowDefinitions.Add(new()
        {
            Height = GridLength.Auto
        });
        layout.RowDefinitions.Add(new());
        // Invisible but still hit-testable through its transparent background, so the whole header
        // acts as a drag handle; the right margin of 69 leaves the 61-pixel finish button and its
        // 4-pixel margin outside it.
        move = new()
        {
            Cursor = System.Windows.Input.Cursors.SizeAll,
            Focusable = false,
            Opacity = 0,
            Background = Brushes.Transparent,
            Margin = new(0, 0, 69, 0)
        };
        editHeader = new()
        {
            Height = 33,
            Background = new SolidColorBrush(
                Color.FromRgb(57, 48, 81)),
            Visibility = Visibility.Collapsed
        };
        editHeader.Children.Add(move);
        // IsHitTestVisible false lets presses on the label reach the move thumb beneath it.
        editHeader.Children.Add(
            new TextBlock
            {
                Text = LookupData.HistoryMove(),
                Margin = new(11, 8, 0, 0),
                IsHitTestVisible = false,
                FontSize = 12,
                Foreground = Brushes.White
            });
        var exit = new Button
        {
            Content = LookupData.FinishEditText(),
            Focusable = false,
            Width = 61,
            Height = 27,
            Padding = new(5, 3, 5, 3),
            HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            Margin = new(0, 3, 4, 3)
        };
        exit.Click += (_, _) => finishEdit();
        editHeader.Children.Add(exit);
        layout.Children.Add(editHeader);
        // Clips rows that do not fit the window height instead of letting them spill over the
        // border.
        var content = new Grid
        {
            ClipToBounds = true
        };
        content.Children.Add(rows);
        empty = new()
        {
            Text = LookupData.HistoryEmpty(),
            FontSize = 13,
            Foreground = new SolidColorBrush(
                Color.FromRgb(188, 198, 215)),
            Margin = new(12, 12, 12, 22),
            TextWrapping = TextWrapping.Wrap,
            Visibility = Visibility.Collapsed
        };
        content.Children.Add(empty);
        Grid.SetRow(content, 1);
        layout.Children.Add(content);
        // Placed in the list row and aligned bottom-right, so it overlays the corner of the
        // content rather than taking a row of its own.
        resize = new()
        {
            Width = 24,
            Height = 24,
            HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Cursor = System.Windows.Input.Cursors.SizeNWSE,
            Focusable = false,
            Visibility = Visibility.Collapsed,
            Background = new SolidColorBrush(
                Color.FromRgb(149, 118, 207)),
            Template = ResizeHandleTemplate()
        };
        Grid.SetRow(resize, 1);
        layout.Children.Add(resize);
        // Frozen brushes can no longer be changed, so the same instances are safely reused each
        // time edit mode is switched on.
        editBorder.Freeze();
        editBackground.Freeze();
        panel = new Border
        {
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            BorderThickness = new(0),
            CornerRadius = new(8),
            Child = layout,
            ClipToBounds = true
        };
        Content = panel;
        move.DragDelta += (_, e) => ChangeBounds(
            e.HorizontalChange,
            e.VerticalChange,
            false);
        resize.DragDelta += (_, e) => ChangeBounds(
            e.HorizontalChange,
            e.VerticalChange,
            true);
        // Saving only on DragCompleted writes the bounds once per drag, while DragDelta keeps
        // redrawing.
        move.DragCompleted += (_, _) => save();
        resize.DragCompleted += (_, _) => save();
    }

    static ControlTemplate ResizeHandleTemplate()
    {
        // The template draws its own rounded border (top-left 5, bottom-right 6) with a centred
        // label; the Thumb supplies the behaviour.
        var template = new ControlTemplate(typeof(Thumb));
        var border = new FrameworkElementFactory(typeof(Border));
        border.SetValue(Border.BackgroundProperty, new SolidColorBrush(
            Color.FromRgb(137, 109, 196)));
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(
            5,
            0,
            6,
            0));
        var text = new FrameworkElementFactory(typeof(TextBlock));
        text.SetValue(TextBlock.TextProperty, LookupData.LootHistoryResize());
        text.SetValue(TextBlock.ForegroundProperty, Brushes.White);
        text.SetValue(
            HorizontalAlignmentProperty,
            System.Windows.HorizontalAlignment.Center);
        text.SetValue(
            VerticalAlignmentProperty,
            VerticalAlignment.Center);
        border.AppendChild(text);
        template.VisualTree = border;
        return template;
    }

    /// <summary>
    /// Converts a thumb drag into fractional bounds. The delta is scaled to pixels by
    /// ContentPixelScale, then divided by the area size. A Thumb measures the delta from where
    /// the drag began within the thumb, so the window moves with each one, which brings the
    /// thumb back under the pointer and makes the next delta only the new movement.
    /// </summary>
    void ChangeBounds(
        double dx,
        double dy,
        bool resizing)
    {
        // Guards the divisions below against an area with no size yet.
        if (area.Width <= 0 ||
            area.Height <= 0)
            return;

        double factor = ContentPixelScale;
        if (resizing)
        {
            // The minimum is 220 scaled pixels as a fraction of the width. Example: 220 * 1.5 /
            // 1920 = 0.171875. The maximum keeps the far edge inside the area, where the handle
            // can follow the pointer; Math.Min caps the minimum at it, as Math.Clamp requires.
            options.LootWidth = Math.Clamp(
                options.LootWidth +
                    (dx * factor / area.Width),
                Math.Min(1 - options.LootX, 220d * area.Scale / area.Width),
                1 - options.LootX);
            // Same rule as the width with a 110 scaled-pixel minimum. Example: 110 * 1.5 / 1080 ≈
            // 0.153.
            options.LootHeight = Math.Clamp(
                options.LootHeight +
                    (dy * factor / area.Height),
                Math.Min(1 - options.LootY, 110d * area.Scale / area.Height),
                1 - options.LootY);
        }
        else
        {
            // A move changes only the position fractions; Update then clamps the pixel position so
            // the window stays inside the area.
            options.LootX += dx * factor / area.Width;
            options.LootY += dy * factor / area.Height;
        }
        options.Normalize();
        // Redraws at once with the last game and area, so the window follows the pointer during
        // the drag.
        Update(game, area, 1, showingEdit);
    }

    internal void SetRows(
        IReadOnlyList<LootHistoryEntry> entries)
    {
        // Clears and refills the panel on every call; only the views themselves are kept.
        rows.Children.Clear();
        empty.Visibility = showingEdit && entries.Count == 0
            ? Visibility.Visible
            : Visibility.Collapsed;

        var ids = new HashSet<string>();
        int index = 0;
        foreach (var entry in entries.Take(12))
        {
            // Without an event key the fallback key includes the list position, so the same drop
            // at another position gets a new view.
            var key = entry.EventKey.Length > 0
                ? entry.EventKey
                : $"{index}{LookupData.KeySeparator()}{entry.Player}{LookupData.KeySeparator()}{
                    entry.Item}{LookupData.KeySeparator()}{entry.Detail}";
            // index counts every entry taken, including skipped duplicates, so fallback keys
            // follow positions in the input list.
            index++;
            // Only the first entry with a given key is shown, since one view can have only one
            // parent in the panel.
            if (!ids.Add(key))
                continue;
            if (!rowCache.TryGetValue(key, out var row))
                rowCache[key] = row = new(entry);
            else
                row.UpdateEntry(entry);
            // Ages the row before it is added, so a new row appears at the right opacity and
            // animation state at once.
            row.UpdateAge(
                Environment.TickCount64,
                options,
                showingEdit);
            rows.Children.Add(row.Text);
        }
        // Trims the cache back to 64 by dropping only keys not shown now; ToArray copies the keys
        // first because the dictionary cannot be changed while it is being enumerated.
        if (rowCache.Count > 64)
        {
            foreach (var key in rowCache.Keys
                .Where(x => !ids.Contains(x))
                .Take(rowCache.Count - 64)
                .ToArray())
            {
                rowCache.Remove(key);
            }
        }
    }

    internal void RefreshEntryAges(long now)
    {
        // Ages every cached view, including ones not shown now, so their running animations also
        // start or stop on time.
        foreach (var row in rowCache.Values)
            row.UpdateAge(now, options, showingEdit);
    }

    internal void Update(
        nint game,
        ScreenArea area,
        double opacity,
        bool edit)
    {
        this.area = area;
        this.game = game;
        if (showingEdit != edit)
        {
            showingEdit = edit;
            // Header, resize handle, border, background and padding switch together; the empty
            // text shows only in edit mode with no rows.
            editHeader.Visibility = resize.Visibility = edit
                ? Visibility.Visible
                : Visibility.Collapsed;
            panel.BorderBrush = edit
                ? editBorder
                : Brushes.Transparent;
            panel.Background = edit
                ? editBackground
                : Brushes.Transparent;
            panel.BorderThickness = new(edit ? 1 : 0);
            rows.Margin = edit
                ? new(10, 4, 10, 9)
                : new(0, 3, 0, 3);
            empty.Visibility = edit && rows.Children.Count == 0
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
        RefreshEntryAges(Environment.TickCount64);

        // The width is at least 220 scaled pixels and at most the area width. Example: area 1920,
        // scale 1.5 and LootWidth 0.1 give max(330, 192) = 330.
        int width = Math.Min(
            area.Width,
            Math.Max(
                (int)(220d * area.Scale),
                (int)Math.Round(area.Width * options.LootWidth)));
        int height = Math.Min(
            area.Height,
            Math.Max(
                (int)(110d * area.Scale),
                (int)Math.Round(area.Height * options.LootHeight)));
        // Clamps the offset so the window's far edge stays inside the area; because the size is
        // capped at the area, the upper bound is never negative.
        int x = Math.Clamp(
            (int)Math.Round(area.Width * options.LootX),
            0,
            area.Width - width);
        int y = Math.Clamp(
            (int)Math.Round(area.Height * options.LootY),
            0,
            area.Height - height);
        // Edit mode always shows the window at full opacity, whatever opacity the caller passes.
        Display(
            game,
            area.X + x,
            area.Y + y,
            width,
            height,
            edit ? 1 : opacity,
            edit);
    }
}
