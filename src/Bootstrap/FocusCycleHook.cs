/*
 * Installs process-wide low-level keyboard and mouse hooks and checks physical input against three
 * bindings (next, previous, home) so that matching presses can change which slot has focus. Both
 * callbacks skip injected events. They raise a shared static counter on Win-key, Alt+Tab and
 * mouse-button presses, and they pass each key or button transition to TryHandleInput, whose true
 * result swallows the event. MatchBinding classifies an input against the bindings using the live
 * modifier state. QueueSlotFocus defers a focusSlot call to the dispatcher and drops it if
 * stateVersion, the context or 250 ms have moved on. Dispose unhooks and invalidates any pending
 * work.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Threading;
using LastEpochMultiPilot;
using RawInput = System.Windows.Input;

namespace Bootstrap;

public sealed partial class FocusCycleHook : IDisposable
{
    /// <summary>
    /// Process-wide counter that both callbacks raise on each physical Win-key or Alt+Tab press and
    /// each physical mouse-button press. UserFocusSelectionVersion reads it with Interlocked so
    /// other threads see a whole 64-bit value.
    /// </summary>
    private static long userFocusSelectionVersion;
    private readonly Dispatcher dispatcher;
    private readonly Func<FocusCycleContext> contextProvider;
    /// <summary>
    /// Run on the dispatcher by QueueSlotFocus, with a slot number that passed all of its checks.
    /// </summary>
    private readonly Action<int> focusSlot;
    /// <summary>
    /// The delegates handed to SetWindowsHookEx live in fields so they stay reachable for as long
    /// as native code may call them. If a delegate were collected, the hook would call into freed
    /// memory.
    /// </summary>
    private readonly HookProc keyboardProc;
    private readonly HookProc mouseProc;
    /// <summary>
    /// Keyed by input kind and virtual-key code. Install seeds it with the inputs already held,
    /// ResetPressedInputs sets every value to false, and Dispose empties it.
    /// </summary>
    private readonly Dictionary<(FocusCycleInputKind Kind, int Code), bool> pressedInputs;
    /// <summary>
    /// Zero while not installed. Install returns early when keyboardHook is nonzero.
    /// </summary>
    private nint keyboardHook;
    private nint mouseHook;
    /// <summary>
    /// Generation number bumped by ResetPressedInputs and Dispose. QueueSlotFocus captures it and
    /// discards its queued work if it has changed before the work runs.
    /// </summary>
    private long stateVersion;
    private bool disposed;
    private bool selectionPending;
    private FocusState lastState;
    private string nextBindingText;
    private string previousBindingText;
    private string homeBindingText;
    /// <summary>
    /// MatchBinding compares each binding on exact kind, code and modifier set.
    /// </summary>
    private InputBinding nextBinding;
    private InputBinding previousBinding;
    private InputBinding homeBinding;

    public static long UserFocusSelectionVersion => Interlocked.Read(ref userFocusSelectionVersion);

    /// <summary>
    /// True for a non-injected key-down (message 256 or 260, flag bits 0x10 and 0x02 clear) of
    /// either Windows key (91, 92), or of Tab (9) with Alt held. Alt comes from altHeld or from
    /// flag 0x20. Example: Alt+Tab arrives as message 260 with flags 0x20, so it counts even when
    /// altHeld is false.
    /// </summary>
    internal static bool IsFocusCycleKey(int message, uint vkCode, uint flags, bool altHeld = false)
    {
        return (flags & 0x12) == 0 && message is 256 or 260
            && (vkCode is 91 or 92 || (vkCode == 9 && (altHeld || (flags & 0x20) != 0)));
    }

    /// <summary>
    /// True for a non-injected (flag bits 1 and 2 clear) left, right, middle or X button down,
    /// which are messages 513, 516, 519 and 523. Releases and wheel messages return false.
    /// </summary>
    internal static bool IsPhysicalMouseDown(int message, uint flags)
    {
        return (flags & 3) == 0
            && message is 513 or 516 or 519 or 523;
    }

    /// <summary>
    /// Must run on the dispatcher thread and before Dispose. A repeat call returns once the
    /// keyboard hook exists. Ids 13 and 14 are WH_KEYBOARD_LL and WH_MOUSE_LL, hooked for all
    /// threads (thread id 0), so their callbacks run on this thread's message loop.
    /// </summary>
    public void Install()
    {
        dispatcher.VerifyAccess();
        ObjectDisposedException.ThrowIf(disposed, this);
        if (keyboardHook != nint.Zero)
            return;

        nint moduleHandle = GetModuleHandle(null);
        keyboardHook = SetWindowsHookEx(13, keyboardProc, moduleHandle, 0);
        if (keyboardHook == nint.Zero)
            throw new Win32Exception(Marshal.GetLastWin32Error(), Resources.LookupData.cJ());

        mouseHook = SetWindowsHookEx(14, mouseProc, moduleHandle, 0);
        if (mouseHook == nint.Zero)
        {
            // The error is read before UnhookWindowsHookEx can overwrite it, and the keyboard hook
            // is removed so a failed Install leaves neither hook in place.
            int error = Marshal.GetLastWin32Error();
            UnhookWindowsHookEx(keyboardHook);
            keyboardHook = nint.Zero;
            throw new Win32Exception(error, Resources.LookupData.cj());
        }

        // Codes 1 to 254 cover the virtual-key range. Each input already held is entered as false:
        // mouse buttons (1, 2, 4, 5, 6) under MouseButton and all other codes under Keyboard.
        for (int code = 1; code < 255; code++)
        {
            if (!IsKeyDownNative(code))
                continue;
            bool isMouseButton = code is 1 or 2 or 4 or 5 or 6;
            pressedInputs[(isMouseButton ? FocusCycleInputKind.MouseButton : FocusCycleInputKind.Keyboard, code)] = false;
        }

        EnsureInstalled();
    }

    /// <summary>
    /// Does nothing after Dispose; otherwise starts BeginSelectionClear. Install ends here too, and
    /// callers may repeat it later.
    /// </summary>
    public void EnsureInstalled()
    {
        if (!disposed)
            BeginSelectionClear();
    }

    /// <summary>
    /// Reads the live modifiers (Ctrl 0x11, Alt 0x12, Shift 0x10, either Windows key) and returns 1
    /// for next, -1 for previous and 2 for home. It returns 0 when no binding or more than one
    /// binding matches. Modifiers must match exactly, so a Ctrl+Tab binding fails while
    /// Ctrl+Shift+Tab is held. Example: if next and home share one combination, the count is 2 and
    /// the result is 0.
    /// </summary>
    private int MatchBinding(FocusCycleInputKind kind, int code)
    {
        RawInput.ModifierKeys modifiers = RawInput.ModifierKeys.None;
        if (IsKeyDownNative(0x11))
            modifiers |= RawInput.ModifierKeys.Control;
        if (IsKeyDownNative(0x12))
            modifiers |= RawInput.ModifierKeys.Alt;
        if (IsKeyDownNative(0x10))
            modifiers |= RawInput.ModifierKeys.Shift;
        if (IsKeyDownNative(0x5B) || IsKeyDownNative(0x5C))
            modifiers |= RawInput.ModifierKeys.Windows;

        bool matchesForward = nextBinding.Kind == kind && nextBinding.Code == code && nextBinding.Modifiers == (int)modifiers;
        bool matchesBackward = previousBinding.Kind == kind && previousBinding.Code == code && previousBinding.Modifiers == (int)modifiers;
        bool matchesHome = homeBinding.Kind == kind && homeBinding.Code == code && homeBinding.Modifiers == (int)modifiers;
        return (matchesForward ? 1 : 0) + (matchesBackward ? 1 : 0) + (matchesHome ? 1 : 0) == 1
            ? matchesHome
                ? 2
                : matchesForward
                    ? 1
                    : -1
            : 0;
    }

    /// <summary>
    /// Slot 0 requests nothing. The focus call runs later on the dispatcher at Input priority. At
    /// that moment the hook must still be live, at most 250 ms may have passed, stateVersion must
    /// be unchanged and focus must be allowed. The foreground game process and the focused slot
    /// must equal those captured, and the slot must still be available.
    /// </summary>
    private void QueueSlotFocus(int slot, FocusCycleContext context)
    {
        if (slot == 0)
        {
            return;
        }

        long startedAt = Environment.TickCount64;
        long version = stateVersion;
        dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
        {
            if (disposed || Environment.TickCount64 - startedAt > 250)
            {
                return;
            }

            FocusCycleContext current = GetContext();
            // A null AvailableSlots counts as empty, so the request is dropped.
            if (version != stateVersion || !current.CoreState.Allowed ||
                current.ForegroundGamePid != context.ForegroundGamePid ||
                current.CoreState.FocusedSlot != context.CoreState.FocusedSlot ||
                !(current.CoreState.AvailableSlots ?? []).Contains(slot))
            {
                return;
            }
            focusSlot(slot);
        });
    }

    /// <summary>
    /// A negative nCode is passed on untouched. Returning 1 stops the event from reaching later
    /// hooks and the target window. Every other path ends in CallNextHookEx, including an
    /// exception, which first clears the pressed state.
    /// </summary>
    private nint KeyboardHookCallback(int nCode, nint wParam, nint lParam)
    {
        try
        {
            if (nCode >= 0 && !disposed)
            {
                KeyboardHookStruct input = Marshal.PtrToStructure<KeyboardHookStruct>(lParam);
                // Skips injected events (0x10, 0x02), so synthesized keys neither count as user
                // selection nor trigger bindings.
                if ((input.Flags & 0x12) == 0)
                {
                    int message = wParam.ToInt32();
                    // For Tab, Alt is read from GetAsyncKeyState as well as from the event flags.
                    if (IsFocusCycleKey(message, input.VkCode, input.Flags, input.VkCode == 9 && IsKeyDownNative(0x12)))
                        Interlocked.Increment(ref userFocusSelectionVersion);
                    // Down covers WM_KEYDOWN and WM_SYSKEYDOWN; up covers WM_KEYUP and
                    // WM_SYSKEYUP. Other messages pass on unhandled. Keyboard input may always be
                    // suppressed.
                    bool isKeyDown = message is 0x0100 or 0x0104;
                    if (isKeyDown || message is 0x0101 or 0x0105)
                    {
                        int code = (int)input.VkCode;
                        bool suppressed = TryHandleInput(FocusCycleInputKind.Keyboard, code, isKeyDown, true);
                        if (suppressed)
                            return new nint(1);
                    }
                }
            }
        }
        catch
        {
            ResetPressedInputs();
        }

        return CallNextHookEx(nint.Zero, nCode, wParam, lParam);
    }

    /// <summary>
    /// Follows the keyboard callback's pattern and skips injected events (flag bits 1 and 2).
    /// </summary>
    private nint MouseHookCallback(int nCode, nint wParam, nint lParam)
    {
        try
        {
            if (nCode >= 0 && !disposed)
            {
                MouseHookStruct input = Marshal.PtrToStructure<MouseHookStruct>(lParam);
                if ((input.Flags & 0x03) == 0)
                {
                    int message = wParam.ToInt32();
                    if (IsPhysicalMouseDown(message, input.Flags))
                        Interlocked.Increment(ref userFocusSelectionVersion);
                    // Maps button messages to virtual-key codes: left 1, right 2, middle 4. X
                    // buttons become 5 or 6 by the high word of MouseData (1 means the first X
                    // button). Moves, wheel and other messages give 0.
                    int code = message switch
                    {
                        0x0201 or 0x0202 => 1,
                        0x0204 or 0x0205 => 2,
                        0x0207 or 0x0208 => 4,
                        0x020B or 0x020C => input.MouseData >> 16 == 1 ? 5 : 6,
                        _ => 0
                    };
                    if (code != 0 || message == 0x020A)
                    {
                        // Suppression is allowed only when the window under the cursor belongs to
                        // the foreground process. Process id 0 never allows it.
                        _ = GetWindowThreadProcessId(WindowFromPoint(input.Point), out uint inputProcessId);
                        _ = GetWindowThreadProcessId(GetForegroundWindow(), out uint foregroundProcessId);
                        bool canSuppress = inputProcessId is not 0 && inputProcessId == foregroundProcessId;
                        // The four button-down messages pass true; their release messages pass
                        // false.
                        bool suppressed = code != 0 &&
                            TryHandleInput(FocusCycleInputKind.MouseButton, code, message is 0x0201 or 0x0204 or 0x0207 or 0x020B, canSuppress);
                        if (suppressed)
                            return new nint(1);
                        if (message == 0x020A)
                        {
                            // The wheel delta is the signed high word of MouseData. Only its sign
                            // goes to TryHandleWheel, and a zero delta is ignored.
                            short delta = (short)(input.MouseData >> 16);
                            if (delta is not 0 && TryHandleWheel(Math.Sign(delta), canSuppress))
                                return new nint(1);
                        }
                    }
                }
            }
        }
        catch
        {
            ResetPressedInputs();
        }

        return CallNextHookEx(nint.Zero, nCode, wParam, lParam);
    }

    /// <summary>
    /// Runs when a callback throws. It bumps stateVersion to void queued focus work and marks every
    /// tracked input released while keeping its key. Keys are copied to an array before the values
    /// are rewritten.
    /// </summary>
    private void ResetPressedInputs()
    {
        stateVersion++;
        foreach ((FocusCycleInputKind, int) key in pressedInputs.Keys.ToArray())
            pressedInputs[key] = false;
    }

    /// <summary>
    /// Setting disposed first stops both callbacks and any queued focus work, and bumping
    /// stateVersion voids that work as well. Repeat calls return at once.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        stateVersion++;
        if (keyboardHook != nint.Zero)
            UnhookWindowsHookEx(keyboardHook);
        if (mouseHook != nint.Zero)
            UnhookWindowsHookEx(mouseHook);
        keyboardHook = mouseHook = nint.Zero;
        pressedInputs.Clear();
    }

    /// <summary>
    /// Bit 0x8000 is set while the key is down at the moment of the call, apart from the message
    /// queue.
    /// </summary>
    internal static bool IsKeyDownNative(int keyCode) => (GetAsyncKeyState(keyCode) & 0x8000) != 0;

    [DllImport("user32.dll", SetLastError = true)]
    private static extern nint SetWindowsHookEx(int idHook, HookProc lpfn, nint hMod, uint dwThreadId);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool UnhookWindowsHookEx(nint hhk);

    [DllImport("user32.dll")]
    private static extern nint CallNextHookEx(nint hhk, int nCode, nint wParam, nint lParam);

    [DllImport("user32.dll")]
    private static extern nint GetForegroundWindow();

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId);

    [DllImport("user32.dll")]
    private static extern short GetAsyncKeyState(int vKey);

    [DllImport("user32.dll")]
    private static extern nint WindowFromPoint(PointStruct point);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern nint GetModuleHandle(string? lpModuleName);

    /// <summary>
    /// Signature shared by both low-level hook procedures.
    /// </summary>
    private delegate nint HookProc(int nCode, nint wParam, nint lParam);

    /// <summary>
    /// Immutable snapshot with value equality over all nine fields. ToString writes each field's
    /// label and value after a type label and ends with a brace, taking the labels from
    /// Resources.LookupData.
    /// </summary>
    private readonly struct FocusState(
        int pid,
        int slot,
        bool allowed,
        string next,
        string previous,
        string home,
        int slots,
        bool forward,
        bool backward) : IEquatable<FocusState>
    {
        public int Pid { get; init; } = pid;
        public int Slot { get; init; } = slot;
        public bool Allowed { get; init; } = allowed;
        public string Next { get; init; } = next;
        public string Previous { get; init; } = previous;
        public string Home { get; init; } = home;
        public int Slots { get; init; } = slots;
        public bool Forward { get; init; } = forward;
        public bool Backward { get; init; } = backward;

        public override string ToString()
        {
            StringBuilder builder = new();
            builder.Append(Resources.LookupData.hP());
            builder.Append(Resources.LookupData.Cc());
            // PrintMembers always returns true, so a space always comes before the closing brace.
            if (this.PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append(Resources.LookupData.Es());
            builder.Append(Pid.ToString());
            builder.Append(Resources.LookupData.hp());
            builder.Append(Slot.ToString());
            builder.Append(Resources.LookupData.hQ());
            builder.Append(Allowed.ToString());
            builder.Append(Resources.LookupData.hq());
            builder.Append(Next);
            builder.Append(Resources.LookupData.hR());
            builder.Append(Previous);
            builder.Append(Resources.LookupData.hr());
            builder.Append(Home);
            builder.Append(Resources.LookupData.hS());
            builder.Append(Slots.ToString());
            builder.Append(Resources.LookupData.hs());
            builder.Append(Forward.ToString());
            builder.Append(Resources.LookupData.hT());
            builder.Append(Backward.ToString());
            return true;
        }

        public static bool operator !=(FocusState left, FocusState right)
        {
            return !(left == right);
        }

        public static bool operator ==(FocusState left, FocusState right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Chains the field hashes in declaration order with multiplier -1521134295, letting
            // overflow wrap. Equal states hash alike because both sides use the same default
            // comparers.
            return (((((((EqualityComparer<int>.Default.GetHashCode(Pid) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Slot)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(Allowed)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Next)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Previous)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Home)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Slots)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(Forward)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(Backward);
        }

        public override bool Equals(object obj)
        {
            return obj is FocusState state && this.Equals(state);
        }

        public bool Equals(FocusState other)
        {
            // Strings compare by ordinal value, and two nulls are equal.
            return EqualityComparer<int>.Default.Equals(Pid, other.Pid)
                && EqualityComparer<int>.Default.Equals(Slot, other.Slot)
                && EqualityComparer<bool>.Default.Equals(Allowed, other.Allowed)
                && EqualityComparer<string>.Default.Equals(Next, other.Next)
                && EqualityComparer<string>.Default.Equals(Previous, other.Previous)
                && EqualityComparer<string>.Default.Equals(Home, other.Home)
                && EqualityComparer<int>.Default.Equals(Slots, other.Slots)
                && EqualityComparer<bool>.Default.Equals(Forward, other.Forward)
                && EqualityComparer<bool>.Default.Equals(Backward, other.Backward);
        }

        /// <summary>
        /// Splits a state into its nine fields in declaration order.
        /// </summary>
        public void Deconstruct(out int pid, out int slot, out bool allowed, out string next, out string previous, out string home, out int slots, out bool forward, out bool backward)
        {
            pid = Pid;
            slot = Slot;
            allowed = Allowed;
            next = Next;
            previous = Previous;
            home = Home;
            slots = Slots;
            forward = Forward;
            backward = Backward;
        }
    }

    /// <summary>
    /// Field order and sizes follow KBDLLHOOKSTRUCT, which lParam points to, so PtrToStructure can
    /// read it directly.
    /// </summary>
    private struct KeyboardHookStruct
    {
        public uint VkCode;
        public uint ScanCode;
        public uint Flags;
        public uint Time;
        public nuint ExtraInfo;
    }

    /// <summary>
    /// Follows MSLLHOOKSTRUCT; MouseData carries the wheel delta or X button number in its high
    /// word.
    /// </summary>
    private struct MouseHookStruct
    {
        public PointStruct Point;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        public nuint ExtraInfo;
    }

    /// <summary>
    /// Matches the Win32 POINT layout so WindowFromPoint can take it by value.
    /// </summary>
    private struct PointStruct
    {
        public int X;
        public int Y;
    }
}
