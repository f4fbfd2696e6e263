using LastEpochMultiPilot;

namespace Bootstrap;

/// <summary>
/// The focus-cycle settings as FocusCycleHook reads them, taken live from the preferences so a
/// change applies without rebuilding the hook.
/// </summary>
public sealed class FocusCycling(Func<Preferences> preferences)
{
    public string NextBinding => preferences().FocusNextBinding;
    public string PreviousBinding => preferences().FocusPreviousBinding;
    public string HomeBinding => preferences().FocusHomeBinding;
    public bool WrapNext => preferences().WrapFocusNext;
    public bool WrapPrevious => preferences().WrapFocusPrevious;
}
