namespace LastEpochMultiPilot;

/// <summary>
/// Decides whether a focus change may start, by the same rule FocusCycleHook applies before it
/// hands a slot over.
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
}

public readonly record struct FocusChangeResult(bool Started);
