using System.Collections.Generic;

namespace LastEpochMultiPilot;

/// <summary>
/// Snapshot taken when a focus change is asked for; the hook compares it with a later one to
/// drop requests that no longer fit.
/// </summary>
public sealed record FocusCycleContext
{
    public int ForegroundGamePid { get; init; }
    public FocusCoreState CoreState { get; init; } = new();
}

/// <summary>
/// Whether focus may move, which slot has it, and which slots can take it.
/// </summary>
public sealed record FocusCoreState
{
    public bool Allowed { get; init; }
    public int FocusedSlot { get; init; }
    public IReadOnlyList<int>? AvailableSlots { get; init; }
}
