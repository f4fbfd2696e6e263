namespace LastEpochMultiPilot;

/// <summary>
/// Automatic loot across the clients. It backs off before a relative focus move and resumes in
/// that move's direction.
/// </summary>
public sealed class AutomaticLoot
{
    private readonly Func<IReadOnlyList<ClientSlot>> slots;

    public AutomaticLoot(Func<IReadOnlyList<ClientSlot>> slots)
    {
        this.slots = slots;
    }

    /// <summary>
    /// Every client with a channel stops looting and backs off.
    /// </summary>
    public void Retreat()
    {
        foreach (var slot in slots())
            slot.Channel?.Loot.WriteRetreat(true, 0);
    }

    /// <summary>
    /// Direction is 1 for the next slot and -1 for the previous one.
    /// </summary>
    public void Resume(int direction)
    {
        foreach (var slot in slots())
            slot.Channel?.Loot.WriteRetreat(false, direction);
    }
}
