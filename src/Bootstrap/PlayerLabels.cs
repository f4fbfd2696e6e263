/*
 * Pure helpers for player overlays: a sanitised slot label, a glow preset picked by legendary
 * potential, and fade curves that map elapsed milliseconds to a value from 0 to 1.
 */
namespace Bootstrap;

internal readonly record struct ScreenArea(int X, int Y, int Width, int Height, double Scale);

internal static class PlayerLabels
{
    /// <summary>
    /// Drops control characters and angle brackets, then caps the length at 24 characters when
    /// in privacy mode and 63 otherwise. If nothing usable is left, the label falls back to a fixed
    /// prefix followed by the slot number.
    /// </summary>
    internal static string BuildSafeLabel(int number, bool privacyMode, string? alias, string? ownName)
    {
        string text = privacyMode ? alias ?? Resources.LookupData.CachedString37() : ownName ?? Resources.LookupData.CachedString37();
        // Filtering runs before Take, so the cap counts only kept characters; Trim runs last, so a
        // name made only of spaces falls back.
        string clean = new string(text.Where(character => !char.IsControl(character) && character is not '<' and not '>').Take(privacyMode ? 24 : 63).ToArray()).Trim();
        return string.IsNullOrWhiteSpace(clean) ? $"{Resources.LookupData.CachedString283()}{number}" : clean;
    }

    internal static GlowPreset GetGlowPreset(int legendaryPotential)
    {
        // Legendary potential below 0 gets the mildest preset and above 4 gets the strongest.
        return Math.Clamp(legendaryPotential, 0, 4) switch
        {
            0 => new(1.01, 0.95, 1, 380, 3, 0.95),
            1 => new(1.035, 0.86, 1, 540, 6, 0.44),
            2 => new(1.06, 0.77, 2, 600, 10, 0.58),
            3 => new(1.09, 0.68, 3, 660, 15, 0.74),
            _ => new(1.14, 0.56, 4, 700, 22, 0.92)
        };
    }

    /// <summary>
    /// Stays at 1 until 1550 ms, then falls linearly to 0 at 2000 ms; at 1775 ms it gives 225/450 =
    /// 0.5.
    /// </summary>
    internal static double ExpiryFade(long elapsedMilliseconds) =>
        elapsedMilliseconds is >= 0 and < 2000
            ? elapsedMilliseconds >= 1550
                ? (2000 - elapsedMilliseconds) / 450.0
                : 1
            : 0;

    /// <summary>
    /// Reduced motion swaps the ramp and fade for a plain on/off step over 4000 ms.
    /// </summary>
    internal static double SmoothFade(long elapsedMilliseconds, bool reducedMotion) =>
        reducedMotion
            ? elapsedMilliseconds is >= 0 and < 4000 ? 1 : 0
            : SmoothFade(elapsedMilliseconds, 4000);

    internal static double SmoothFade(long elapsedMilliseconds, int visibilityMilliseconds = 4000)
    {
        // Zero or negative falls back to 4000; other values are held between 250 and 4000.
        int visibility = Math.Clamp(visibilityMilliseconds <= 0 ? 4000 : visibilityMilliseconds, 250, 4000);
        if (elapsedMilliseconds < 0 || elapsedMilliseconds >= visibility)
        {
            return 0;
        }

        // Fade-in takes 12% of the span capped at 120 ms, so it always ends before the 20% hold
        // point; at 4000 ms these are 120 and 800.
        double entry = Math.Min(120, visibility * .12);
        double hold = visibility * .20;
        if (elapsedMilliseconds < entry)
        {
            return elapsedMilliseconds / entry;
        }

        if (elapsedMilliseconds <= hold)
        {
            return 1;
        }

        // After the hold, a smoothstep curve fades to 0: at 2400 of 4000 ms, progress 1600/3200 =
        // 0.5 gives 0.5.
        double progress = Math.Clamp((elapsedMilliseconds - hold) / (visibility - hold), 0, 1);
        return 1 - progress * progress * (3 - 2 * progress);
    }

    internal readonly record struct GlowPreset(
        double Scale,
        double OpacityFloor,
        int Pulses,
        int PeriodMilliseconds,
        double GlowRadius,
        double GlowOpacity);
}
