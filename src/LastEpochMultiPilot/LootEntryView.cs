/*
 * Builds and drives the on-screen line for one loot-history entry: a TextBlock showing the player,
 * a separator, the item and an optional detail. The constructor fixes the glow, the item brush and
 * the transforms from the first entry it gets. UpdateEntry redraws the text when the entry
 * changes. UpdateAge is called repeatedly with the current tick count; it sets visibility and
 * opacity from the entry's age. It also starts or stops the scale, shimmer and glow animations for
 * entries with legendary potential, and does so only when that wanted state flips.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Bootstrap;
using Resources;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;

namespace LastEpochMultiPilot;

sealed class LootEntryView
{
    internal TextBlock Text
    {
        get;
    }
    /// <summary>
    /// Scales the whole line for the pulse; with RenderTransformOrigin (0, .5) the text grows from
    /// its left edge, so the start of the line does not move.
    /// </summary>
    readonly ScaleTransform scale = new(1, 1);
    /// <summary>
    /// Offsets the item gradient in units of the text's own width, so an X of -1 or 1 puts the
    /// white band fully outside the text.
    /// </summary>
    readonly TranslateTransform shimmer = new();
    /// <summary>
    /// The entry last applied; UpdateAge reads its legendary potential and visible duration, so it
    /// must track UpdateEntry.
    /// </summary>
    LootHistoryEntry row;
    /// <summary>
    /// Start of the entry's lifetime; every age is `now - created`, and it is never reset by
    /// UpdateEntry.
    /// </summary>
    readonly long created;
    readonly DropShadowEffect glow;
    readonly Brush itemBrush;
    /// <summary>
    /// Whether the animations are currently running, so UpdateAge starts or stops them only on a
    /// change rather than on every call.
    /// </summary>
    bool animated;

    internal LootEntryView(LootHistoryEntry entry)
    {
        row = entry;
        // A CollectedAt of zero or less falls back to the moment this view is built, so such a row
        // ages from its creation.
        created = entry.CollectedAt > 0
            ? entry.CollectedAt
            : Environment.TickCount64;
        var preset = PlayerLabels.GetGlowPreset(entry.LegendaryPotential);
        // Potentials 1 to 4 each get their own glow colour; any other value gets black, which with
        // ShadowDepth 1 below gives an ordinary offset shadow instead of a centred glow.
        var glowColor = entry.LegendaryPotential switch
        {
            1 => Color.FromRgb(232, 170, 64),
            2 => Color.FromRgb(255, 191, 80),
            3 => Color.FromRgb(227, 177, 255),
            4 => Color.FromRgb(255, 230, 155),
            _ => Colors.Black
        };
        glow = new DropShadowEffect
        {
            Color = glowColor,
            BlurRadius = preset.GlowRadius,
            ShadowDepth = entry.LegendaryPotential > 0 ? 0 : 1,
            Opacity = preset.GlowOpacity
        };
        if (entry.LegendaryPotential > 0)
        {
            Color core = entry.LegendaryPotential >= 3
                ? Color.FromRgb(255, 222, 151)
                : Color.FromRgb(255, 205, 113);
            // Core colour at both ends with a white band peaking at 0.48; shifting the brush by
            // the shimmer transform sweeps that band across the item name, and past the ends the
            // edge colour is padded.
            var stops = new GradientStopCollection();
            stops.Add(new(core, 0));
            stops.Add(new(core, 0.30));
            stops.Add(new(Colors.White, 0.48));
            stops.Add(new(core, 0.66));
            stops.Add(new(core, 1));
            itemBrush = new LinearGradientBrush(
                stops,
                new(0, 0),
                new(1, 0))
            {
                RelativeTransform = shimmer
            };
        }
        else
        {
            // Only rows without legendary potential reach here: targeted items get a warm solid
            // colour, the rest plain white.
            itemBrush = entry.Targeted
                ? new SolidColorBrush(
                    Color.FromRgb(255, 213, 128))
                : Brushes.White;
        }
        Text = new TextBlock
        {
            FontFamily = new(LookupData.LootHistoryFont()),
            FontSize = 15,
            FontWeight = FontWeights.Medium,
            TextTrimming = TextTrimming.CharacterEllipsis,
            Margin = new(2, 5, 16, 5),
            RenderTransform = scale,
            RenderTransformOrigin = new(0, .5),
            Effect = glow
        };
        Apply(entry);
    }

    /// <summary>
    /// The glow and item brush were chosen from the first entry and are reused, so only the text
    /// runs are rebuilt here.
    /// </summary>
    internal void UpdateEntry(
        LootHistoryEntry entry)
    {
        // Equal by `==`, so the text runs are not rebuilt on every refresh.
        if (row == entry)
            return;
        row = entry;
        Apply(entry);
    }

    internal void UpdateAge(
        long now,
        GameHudOptions options,
        bool edit)
    {
        long age = now - created;
        double fade = PlayerLabels.SmoothFade(
            age,
            row.VisibleMilliseconds);
        // Edit mode keeps every row visible even after it has fully faded.
        Text.Visibility = edit || fade > 0
            ? Visibility.Visible
            : Visibility.Collapsed;
        // Rows with legendary potential are always at full base opacity; others use the user's
        // setting, clamped to 0..1.
        double baseOpacity =
            row.LegendaryPotential > 0 ? 1 : Math.Clamp(
                options.NonLpOpacity,
                0,
                1);
        // Expired rows still shown in edit mode are drawn at 0.7 so they can be told apart from
        // live ones.
        if (edit && fade <= 0)
            fade = .7;
        if (options.LootAnimations &&
            row.LegendaryPotential > 0 &&
            fade > 0 &&
            age >= 130)
        {
            var profile = PlayerLabels.GetGlowPreset(
                row.LegendaryPotential);
            // Pulses begin 130 ms after creation; each whole number of periods is one pulse, and
            // once cycle reaches Pulses the dimming stops.
            double cycle = (age - 130d) /
                profile.PeriodMilliseconds;
            if (cycle < profile.Pulses)
            {
                double phase = cycle % 1;
                double wave = Math.Sin(phase * Math.PI);
                // wave is 0 at the ends of a period and 1 in the middle, so opacity dips to the
                // floor mid-pulse. Example: floor 0.6 at phase 0.5 gives a factor of 0.6; at phase
                // 0.25, wave² is 0.5 and the factor is 0.8.
                fade *= 1 - ((1 -
                    profile.OpacityFloor) * wave * wave);
            }
        }
        Text.Opacity = Math.Clamp(
            fade * baseOpacity,
            0,
            1);
        // Animations run only while the row is younger than both its visible time and 4 seconds; a
        // negative age, from a collection time ahead of now, does not animate.
        bool wantsAnimation = options.LootAnimations &&
            row.LegendaryPotential > 0 &&
            age >= 0 &&
            age < Math.Min(
                row.VisibleMilliseconds,
                4000);
        if (wantsAnimation == animated)
            return;
        animated = wantsAnimation;
        if (wantsAnimation)
            Animate(age);
        else
            StopAnimation();
    }

    /// <summary>
    /// Rebuilds the inlines in a fixed order: player, separator, item, then the detail when it is
    /// not blank.
    /// </summary>
    void Apply(LootHistoryEntry row)
    {
        Text.Inlines.Clear();
        Text.Inlines.Add(new Run(row.Player)
        {
            Foreground = new SolidColorBrush(row.PlayerColor),
            FontWeight = FontWeights.SemiBold
        });
        Text.Inlines.Add(new Run(LookupData.HistorySeparator())
        {
            Foreground = new SolidColorBrush(
                Color.FromRgb(180, 192, 208))
        });
        // Potential 3 or more is bold; targeted items or any potential give semibold; otherwise
        // normal weight.
        Text.Inlines.Add(new Run(row.Item)
        {
            Foreground = itemBrush,
            FontWeight = row.LegendaryPotential >= 3
                ? FontWeights.Bold
                : row.Targeted ||
                    row.LegendaryPotential > 0
                ? FontWeights.SemiBold
                : FontWeights.Normal
        });
        if (!string.IsNullOrWhiteSpace(row.Detail))
        {
            // The detail carries its own leading separator and is trimmed, so surrounding
            // whitespace does not shift the line.
            Text.Inlines.Add(new Run(
                LookupData.HistorySeparator() +
                    row.Detail.Trim())
            {
                Foreground = row.LegendaryPotential > 0
                    ? new SolidColorBrush(
                        Color.FromRgb(255, 217, 151))
                    : new SolidColorBrush(
                        Color.FromRgb(194, 204, 218)),
                FontWeight = row.LegendaryPotential >= 2
                    ? FontWeights.SemiBold
                    : FontWeights.Normal
            });
        }
    }

    void Animate(long age)
    {
        var profile = PlayerLabels.GetGlowPreset(row.LegendaryPotential);
        // A negative BeginTime starts every timeline as if it had begun when the row was created,
        // so a row that starts animating late joins its pulses partway through.
        var begin = TimeSpan.FromMilliseconds(-age);
        var pulse = new DoubleAnimationUsingKeyFrames
        {
            FillBehavior = FillBehavior.Stop,
            BeginTime = begin
        };
        // Holds scale 1 at time 0; the first pulse then eases from here.
        pulse.KeyFrames.Add(new LinearDoubleKeyFrame(
            1,
            KeyTime.FromTimeSpan(TimeSpan.Zero)));
        for (int i = 0; i < profile.Pulses; i++)
        {
            // Each pulse peaks at 32% of its period and returns to 1 at its end. Example: with a
            // 600 ms period, pulse 0 peaks at 322 ms and ends at 730 ms, and pulse 1 peaks at 922
            // ms.
            double start = 130 + (i * profile.PeriodMilliseconds);
            pulse.KeyFrames.Add(
                new EasingDoubleKeyFrame(
                    profile.Scale,
                    KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(
                        start + (profile.PeriodMilliseconds * .32))),
                    new SineEase
                    {
                        EasingMode =
                            EasingMode.EaseInOut
                    }));
            pulse.KeyFrames.Add(
                new EasingDoubleKeyFrame(
                    1,
                    KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(
                        start + profile.PeriodMilliseconds)),
                    new SineEase
                    {
                        EasingMode =
                            EasingMode.EaseInOut
                    }));
        }
        scale.BeginAnimation(
            ScaleTransform.ScaleXProperty,
            pulse);
        // ScaleY gets a clone of the same key frames, so both axes scale together.
        scale.BeginAnimation(
            ScaleTransform.ScaleYProperty,
            pulse.Clone());
        // Moves the white band from one side to the other over 1.3 periods, once per pulse;
        // FillBehavior.Stop puts the gradient back in place afterwards.
        shimmer.BeginAnimation(
            TranslateTransform.XProperty,
            new DoubleAnimation(
                -1,
                1,
                TimeSpan.FromMilliseconds(
                    profile.PeriodMilliseconds * 1.3))
            {
                BeginTime = begin,
                RepeatBehavior =
                    new(profile.Pulses),
                FillBehavior = FillBehavior.Stop
            });
        // Widens the blur by 1.6 per potential level, for example +6.4 at level 4, over half a
        // period. AutoReverse makes one widen-and-shrink per period.
        glow.BeginAnimation(
            DropShadowEffect.BlurRadiusProperty,
            new DoubleAnimation(
                profile.GlowRadius,
                profile.GlowRadius +
                    (row.LegendaryPotential * 1.6),
                TimeSpan.FromMilliseconds(
                    profile.PeriodMilliseconds / 2))
            {
                BeginTime = begin,
                AutoReverse = true,
                RepeatBehavior =
                    new(profile.Pulses),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new SineEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            });
    }

    /// <summary>
    /// Passing null removes each running animation, so scale, shimmer offset and blur radius return
    /// to their base values.
    /// </summary>
    void StopAnimation()
    {
        scale.BeginAnimation(
            ScaleTransform.ScaleXProperty,
            null);
        scale.BeginAnimation(
            ScaleTransform.ScaleYProperty,
            null);
        shimmer.BeginAnimation(
            TranslateTransform.XProperty,
            null);
        glow.BeginAnimation(
            DropShadowEffect.BlurRadiusProperty,
            null);
    }
}
