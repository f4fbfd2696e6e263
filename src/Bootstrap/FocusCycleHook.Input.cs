using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using LastEpochMultiPilot;

namespace Bootstrap;

public sealed partial class FocusCycleHook
{
    private readonly FocusCycling focusCycling;

    public FocusCycleHook(Dispatcher dispatcher, Func<FocusCycleContext> contextProvider, Action<int> focusSlot, FocusCycling focusCycling)
    {
        this.dispatcher = dispatcher;
        this.contextProvider = contextProvider;
        this.focusSlot = focusSlot;
        this.focusCycling = focusCycling;
        keyboardProc = KeyboardHookCallback;
        mouseProc = MouseHookCallback;
        pressedInputs = [];
        ParseBindings(focusCycling.NextBinding, focusCycling.PreviousBinding, focusCycling.HomeBinding);
    }

    /// <summary>
    /// Queues one pass on the dispatcher that forgets held inputs and re-reads the context, so
    /// changed bindings or wrap settings apply. Calls made before it runs share that pass.
    /// </summary>
    private void BeginSelectionClear()
    {
        if (selectionPending)
            return;
        selectionPending = true;
        dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
        {
            selectionPending = false;
            if (disposed)
                return;
            ResetPressedInputs();
            lastState = default;
            GetContext();
        });
    }

    /// <summary>
    /// Reads the context and, when the binding text changed since the last read, parses the new
    /// bindings. Inputs held under the old bindings then stop counting.
    /// </summary>
    private FocusCycleContext GetContext()
    {
        FocusCycleContext context = contextProvider();
        FocusState state = new(context.ForegroundGamePid, context.CoreState.FocusedSlot, context.CoreState.Allowed,
            focusCycling.NextBinding, focusCycling.PreviousBinding, focusCycling.HomeBinding,
            context.CoreState.AvailableSlots?.Count ?? 0, focusCycling.WrapNext, focusCycling.WrapPrevious);
        if (state == lastState)
            return context;
        lastState = state;
        if (state.Next != nextBindingText || state.Previous != previousBindingText || state.Home != homeBindingText)
        {
            ParseBindings(state.Next, state.Previous, state.Home);
            ResetPressedInputs();
        }
        return context;
    }

    [MemberNotNull(nameof(nextBindingText), nameof(previousBindingText), nameof(homeBindingText),
        nameof(nextBinding), nameof(previousBinding), nameof(homeBinding))]
    private void ParseBindings(string next, string previous, string home)
    {
        nextBinding = InputBinding.Parse(nextBindingText = next);
        previousBinding = InputBinding.Parse(previousBindingText = previous);
        homeBinding = InputBinding.Parse(homeBindingText = home);
    }

    /// <summary>
    /// Returns true when the event is to be swallowed. A press that moves focus is swallowed along
    /// with its repeats and its release; any other press passes through, and so do its repeats
    /// and release.
    /// </summary>
    private bool TryHandleInput(FocusCycleInputKind kind, int code, bool isDown, bool canSuppress)
    {
        (FocusCycleInputKind, int) key = (kind, code);
        if (!isDown)
            return pressedInputs.Remove(key, out bool swallowed) && swallowed;
        if (pressedInputs.TryGetValue(key, out bool held))
            return held;
        bool handled = canSuppress && TryCycle(MatchBinding(kind, code));
        pressedInputs[key] = handled;
        return handled;
    }

    /// <summary>
    /// A wheel notch has no release, so each matching notch moves focus once. Direction 1 is a
    /// notch away from the user.
    /// </summary>
    private bool TryHandleWheel(int direction, bool canSuppress) =>
        canSuppress && TryCycle(MatchBinding(FocusCycleInputKind.Wheel, direction));

    /// <summary>
    /// Queues focus for the slot that a MatchBinding result points at. False when nothing matched,
    /// focus is not allowed, or there is no slot in that direction.
    /// </summary>
    private bool TryCycle(int match)
    {
        if (match == 0)
            return false;
        FocusCycleContext context = GetContext();
        int slot = ClientFocusOrchestrator.CycleTarget(context, match, focusCycling.WrapNext, focusCycling.WrapPrevious);
        if (slot == 0)
            return false;
        QueueSlotFocus(slot, context);
        return true;
    }

    /// <summary>
    /// One binding in text form: modifiers, then one input, joined by '+'. For example
    /// "Ctrl+Shift+F2", "Alt+MouseX1" or "WheelDown". Keyboard codes are virtual-key codes, mouse
    /// codes are the virtual-key codes the hook uses, and wheel codes are the direction.
    /// Modifiers are ModifierKeys flags (Alt 1, Ctrl 2, Shift 4, Windows 8) kept as an int, and
    /// the names come from the tables below, so a binding loads and parses where WPF does not
    /// run. Text that does not parse binds nothing.
    /// </summary>
    internal sealed record InputBinding(FocusCycleInputKind Kind, int Code, int Modifiers)
    {
        internal static readonly InputBinding Unbound = new(default, 0, 0);
        // Written in this order. A name after '|' is also read.
        private static readonly (string Names, int Flag)[] ModifierNames = [("Ctrl|Control", 2), ("Alt", 1), ("Windows|Win", 8), ("Shift", 4)];
        private static readonly string[] MouseNames = ["", "MouseLeft", "MouseRight", "", "MouseMiddle", "MouseX1", "MouseX2"];
        private static readonly Dictionary<int, string> KeyNames = CreateKeyNames();

        public static InputBinding Parse(string? text)
        {
            string[] parts = (text ?? string.Empty).Split('+', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return Unbound;
            int modifiers = 0;
            foreach (string part in parts[..^1])
            {
                int index = Array.FindIndex(ModifierNames, modifier => Named(modifier.Names, part));
                if (index < 0)
                    return Unbound;
                modifiers |= ModifierNames[index].Flag;
            }
            string input = parts[^1];
            int mouse = Array.FindIndex(MouseNames, name => name.Equals(input, StringComparison.OrdinalIgnoreCase));
            if (mouse > 0)
                return new(FocusCycleInputKind.MouseButton, mouse, modifiers);
            if (input.Equals("WheelUp", StringComparison.OrdinalIgnoreCase) || input.Equals("WheelDown", StringComparison.OrdinalIgnoreCase))
                return new(FocusCycleInputKind.Wheel, input.Length == 7 ? 1 : -1, modifiers);
            foreach ((int code, string names) in KeyNames)
                if (Named(names, input))
                    return new(FocusCycleInputKind.Keyboard, code, modifiers);
            return Unbound;
        }

        public override string ToString()
        {
            string input = Kind switch
            {
                FocusCycleInputKind.Keyboard => KeyNames.TryGetValue(Code, out string? names) ? names.Split('|')[0] : string.Empty,
                FocusCycleInputKind.MouseButton when Code is > 0 and < 7 => MouseNames[Code],
                FocusCycleInputKind.Wheel => Code > 0 ? "WheelUp" : "WheelDown",
                _ => string.Empty
            };
            return input.Length == 0 ? input : string.Concat(ModifierNames
                .Where(modifier => (Modifiers & modifier.Flag) != 0)
                .Select(modifier => modifier.Names.Split('|')[0] + "+")) + input;
        }

        private static bool Named(string names, string text) =>
            names.Split('|').Contains(text, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Names by virtual-key code: the digits (with WPF's D0 to D9), letters, number pad, F1 to
        /// F24, and the named keys with WPF's Key names as the second name where they differ.
        /// </summary>
        private static Dictionary<int, string> CreateKeyNames()
        {
            Dictionary<int, string> names = new()
            {
                [0x08] = "Backspace|Back", [0x09] = "Tab", [0x0C] = "Clear", [0x0D] = "Enter|Return", [0x13] = "Pause",
                [0x14] = "CapsLock|Capital", [0x1B] = "Esc|Escape", [0x20] = "Space", [0x21] = "PageUp|Prior",
                [0x22] = "PageDown|Next", [0x23] = "End", [0x24] = "Home", [0x25] = "Left", [0x26] = "Up", [0x27] = "Right",
                [0x28] = "Down", [0x2C] = "PrintScreen|Snapshot", [0x2D] = "Insert", [0x2E] = "Delete", [0x6A] = "Multiply",
                [0x6B] = "Add", [0x6C] = "Separator", [0x6D] = "Subtract", [0x6E] = "Decimal", [0x6F] = "Divide",
                [0x90] = "NumLock", [0x91] = "Scroll", [0xBA] = "OemSemicolon|Oem1", [0xBB] = "OemPlus", [0xBC] = "OemComma",
                [0xBD] = "OemMinus", [0xBE] = "OemPeriod", [0xBF] = "OemQuestion|Oem2", [0xC0] = "OemTilde|Oem3",
                [0xDB] = "OemOpenBrackets|Oem4", [0xDC] = "OemPipe|Oem5", [0xDD] = "OemCloseBrackets|Oem6",
                [0xDE] = "OemQuotes|Oem7", [0xE2] = "OemBackslash|Oem102"
            };
            for (int i = 0; i < 10; i++)
            {
                names[0x30 + i] = $"{i}|D{i}";
                names[0x60 + i] = $"NumPad{i}";
            }
            for (int i = 0; i < 26; i++)
                names[0x41 + i] = ((char)('A' + i)).ToString();
            for (int i = 1; i <= 24; i++)
                names[0x6F + i] = $"F{i}";
            return names;
        }
    }
}
