namespace LastEpochMultiPilot;

/// <summary>
/// Where the animated brand mark lives: an SVG resource of 860 by 190 units, read by
/// AnimatedBrandLogo.
/// </summary>
internal static class FittedSvgLogo
{
    internal const string AnimatedResourcePath = "Assets/brand-animated.svg";
}
