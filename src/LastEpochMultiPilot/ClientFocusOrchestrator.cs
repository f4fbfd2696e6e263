namespace LastEpochMultiPilot;

/// <summary>
/// Decides whether a focus change may start, by the same rule FocusCycleHook applies before it
/// hands a slot over, and which slot a focus-cycle step picks.
/// </summary>
public static class ClientFocusOrchestrator
{
    /// <summary>
    /// A change starts only when focus is allowed, the slot is listed and it does not already
    /// have focus. A null list counts as empty.
    /// </summary>
    public static FocusChangeResult ChangeTarget(FocusCycleContext context, int number)
    {
        var core = context.CoreState;
        return new(core.Allowed && number != core.FocusedSlot && (core.AvailableSlots ?? []).Contains(number));
    }

    /// <summary>
    /// The slot a focus-cycle step lands on, or 0 for none: step 2 is home, the first listed slot,
    /// 1 the next slot and -1 the previous one. From an unlisted slot, next starts at the first
    /// slot and previous at the last. Past either end a step wraps round when that direction
    /// wraps. Nothing is picked while focus is not allowed or no slot is listed.
    /// </summary>
    public static int CycleTarget(FocusCycleContext context, int step, bool wrapNext, bool wrapPrevious)
    {
        var core = context.CoreState;
        IReadOnlyList<int> slots = core.AvailableSlots ?? [];
        if (!core.Allowed || slots.Count == 0)
            return 0;
        if (step == 2)
            return slots[0];
        int index = -1;
        for (int i = 0; i < slots.Count && index < 0; i++)
            if (slots[i] == core.FocusedSlot)
                index = i;
        int target = index < 0 ? (step > 0 ? 0 : slots.Count - 1) : index + step;
        bool wrap = step > 0 ? wrapNext : wrapPrevious;
        return target >= 0 && target < slots.Count ? slots[target]
            : wrap ? slots[(target + slots.Count) % slots.Count] : 0;
    }

    /// <summary>
    /// 1 when the target is the running slot after the last focused one, -1 when it is the one
    /// before (both wrap around), and 0 for any other target, so a direct jump is not a relative
    /// move. With two slots the other one counts as next.
    /// </summary>
    public static int RelativeDirection(int[] running, int lastFocused, int target)
    {
        int index = Array.IndexOf(running, lastFocused);
        if (index < 0 || target == lastFocused)
            return 0;
        return running[(index + 1) % running.Length] == target ? 1
            : running[(index + running.Length - 1) % running.Length] == target ? -1 : 0;
    }
}

public readonly record struct FocusChangeResult(bool Started);
