using System.Numerics;

namespace LastEpochMultiPilot;

/// <summary>
/// The rules the channel poll applies on each tick, kept apart from the window so they run
/// anywhere.
/// </summary>
public static class FollowRules
{
    /// <summary>
    /// The unit stick vector from the follower toward the leader, in world x and z; zero within
    /// the follow distance.
    /// </summary>
    public static Vector2 Toward(Vector2 follower, Vector2 leader, double distance)
    {
        var offset = leader - follower;
        return offset.Length() <= distance ? Vector2.Zero : Vector2.Normalize(offset);
    }

    /// <summary>
    /// True while the slot's pulse is held at now. A pulse whose tick has come is removed, so it
    /// fires no more.
    /// </summary>
    public static bool Held<T>(Dictionary<int, T> pulses, int number, long now, Func<T, long> until, out T pulse)
    {
        if (!pulses.TryGetValue(number, out pulse!)) return false;
        if (now < until(pulse)) return true;
        pulses.Remove(number);
        return false;
    }
}
