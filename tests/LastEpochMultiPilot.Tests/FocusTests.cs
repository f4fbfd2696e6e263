/*
 * Tests binding-text parsing and the slot-choice rules of the focus orchestrator. Context builds a
 * FocusCycleContext that sets only whether switching is allowed, the focused slot and the
 * available slot numbers, and each orchestrator method is judged by its returned value alone.
 */
using Bootstrap;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class FocusTests
{
    /// <summary>
    /// Parsing trims spaces, ignores case and modifier order, and writes modifiers back as Ctrl
    /// then Shift; here Ctrl plus Shift gives mask 6, Alt gives 1, 0x71 is the F2 virtual key, X1
    /// is button code 5 and WheelDown is -1. A bare modifier, an unknown name or empty text gives
    /// kind None and writes back empty.
    /// </summary>
    [Theory]
    [InlineData(" shift + control + f2 ", FocusCycleInputKind.Keyboard, 0x71, 6, "Ctrl+Shift+F2")]
    [InlineData("Alt+MouseX1", FocusCycleInputKind.MouseButton, 5, 1, "Alt+MouseX1")]
    [InlineData("WheelDown", FocusCycleInputKind.Wheel, -1, 0, "WheelDown")]
    [InlineData("Ctrl", FocusCycleInputKind.None, 0, 0, "")]
    [InlineData("Hyper+F2", FocusCycleInputKind.None, 0, 0, "")]
    [InlineData("", FocusCycleInputKind.None, 0, 0, "")]
    public void BindingTextParsesAndWritesBack(string text, FocusCycleInputKind kind, int code, int modifiers, string written)
    {
        var binding = FocusCycleHook.InputBinding.Parse(text);

        Assert.Equal(new FocusCycleHook.InputBinding(kind, code, modifiers), binding);
        Assert.Equal(written, binding.ToString());
    }

    /// <summary>
    /// A change starts only while allowed, for a slot other than the focused one, and for a slot in
    /// the available list; a null list starts nothing.
    /// </summary>
    [Theory]
    [InlineData(true, 1, new[] { 1, 2 }, 2, true)]
    [InlineData(false, 1, new[] { 1, 2 }, 2, false)]
    [InlineData(true, 2, new[] { 1, 2 }, 2, false)]
    [InlineData(true, 1, new[] { 1, 2 }, 3, false)]
    [InlineData(true, 1, null, 2, false)]
    public void ChangeStartsOnlyForAnotherListedSlotWhileAllowed(bool allowed, int focused, int[]? slots, int number, bool started)
    {
        Assert.Equal(started, ClientFocusOrchestrator.ChangeTarget(Context(allowed, focused, slots), number).Started);
    }

    /// <summary>
    /// From 3 stepping 1, the result is 1 only with wrapNext, and 0 (no target) when only
    /// wrapPrevious is set; from 1 stepping -1, wrapPrevious gives 3. A focused slot of 0 starts at
    /// the first slot going forward and the last going back, and a step of 2 from 3 gives 1 with
    /// both wraps off.
    /// </summary>
    [Theory]
    [InlineData(2, 1, 3, false, false)]
    [InlineData(3, 1, 1, true, false)]
    [InlineData(3, 1, 0, false, true)]
    [InlineData(1, -1, 3, false, true)]
    [InlineData(1, -1, 0, true, false)]
    [InlineData(0, 1, 1, false, false)]
    [InlineData(0, -1, 3, false, false)]
    [InlineData(3, 2, 1, false, false)]
    public void CycleStepsThroughListedSlotsAndWrapsByDirection(int focused, int step, int expected, bool wrapNext, bool wrapPrevious)
    {
        Assert.Equal(expected, ClientFocusOrchestrator.CycleTarget(Context(true, focused, [1, 2, 3]), step, wrapNext, wrapPrevious));
    }

    [Theory]
    [InlineData(false, new[] { 1, 2 })]
    [InlineData(true, new int[0])]
    public void CyclePicksNothingWhileNotAllowedOrWithoutSlots(bool allowed, int[] slots)
    {
        // Not allowed or an empty list gives 0 whatever the step and wrap flags.
        Assert.Equal(0, ClientFocusOrchestrator.CycleTarget(Context(allowed, 1, slots), 2, true, true));
    }

    /// <summary>
    /// The result is 1 when the target follows lastFocused in running order, wrapping from last to
    /// first, -1 when it precedes it, and 0 otherwise: two apart in a list of four, lastFocused not
    /// running, or a single slot. With two slots, 2 after 1 is reported as next, not previous.
    /// </summary>
    [Theory]
    [InlineData(new[] { 1, 2, 3 }, 3, 1, 1)]
    [InlineData(new[] { 1, 2, 3 }, 1, 3, -1)]
    [InlineData(new[] { 1, 2 }, 1, 2, 1)]
    [InlineData(new[] { 1, 2, 3, 4 }, 1, 3, 0)]
    [InlineData(new[] { 1, 2, 3 }, 4, 1, 0)]
    [InlineData(new[] { 1 }, 1, 1, 0)]
    public void RelativeDirectionIsNextOrPreviousRunningSlotOnly(int[] running, int lastFocused, int target, int direction)
    {
        Assert.Equal(direction, ClientFocusOrchestrator.RelativeDirection(running, lastFocused, target));
    }

    private static FocusCycleContext Context(bool allowed, int focused, int[]? slots) =>
        new() { CoreState = new() { Allowed = allowed, FocusedSlot = focused, AvailableSlots = slots } };
}
