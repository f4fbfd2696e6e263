namespace LastEpochMultiPilot;

/// <summary>
/// Identifies what kind of input the FocusCycle binding expects.
/// </summary>
public enum FocusCycleInputKind
{
    /// <summary>
    /// Declared first, so zero and the default value both mean no binding.
    /// </summary>
    None,
    Keyboard,
    MouseButton,
    Wheel,
}
