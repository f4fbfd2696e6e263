/*
 * Checks the two pure filters of the focus-cycle hook using raw Win32 low-level hook values: 256,
 * 257 and 260 are WM_KEYDOWN, WM_KEYUP and WM_SYSKEYDOWN, 91 and 9 are VK_LWIN and VK_TAB, 0x10
 * marks an injected key and 0x20 a key with Alt down.
 */
using Bootstrap;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class FocusCycleHookTests
{
    /// <summary>
    /// Tab counts only with Alt, seen either as the 0x20 flag on a system key-down or as altHeld;
    /// an injected Win key or a key-up is refused.
    /// </summary>
    [Theory]
    [InlineData(256, 91u, 0u, false, true)]
    [InlineData(256, 91u, 0x10u, false, false)]
    [InlineData(257, 91u, 0u, false, false)]
    [InlineData(260, 9u, 0x20u, false, true)]
    [InlineData(256, 9u, 0u, true, true)]
    [InlineData(256, 9u, 0u, false, false)]
    public void IsFocusCycleKeyAcceptsOnlyPhysicalWinOrAltTab(int message, uint vk, uint flags, bool altHeld, bool expected)
    {
        Assert.Equal(expected, FocusCycleHook.IsFocusCycleKey(message, vk, flags, altHeld));
    }

    [Theory]
    [InlineData(513, 0u, true)]
    [InlineData(514, 0u, false)]
    [InlineData(516, 1u, false)]
    public void IsPhysicalMouseDownAcceptsOnlyNonInjectedButtonDowns(int message, uint flags, bool expected)
    {
        // 513 is a left-button down and passes; 514 is a button up, and 516, a right-button down,
        // fails because flag 1 marks it injected.
        Assert.Equal(expected, FocusCycleHook.IsPhysicalMouseDown(message, flags));
    }
}
