using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using LastEpochMultiPilot;
using RawInput = System.Windows.Input;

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

    [MemberNotNull(nameof(nextBindingText), nameof(previousBindingText), nameof(homeBindingText))]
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
        IReadOnlyList<int> slots = context.CoreState.AvailableSlots ?? [];
        if (!context.CoreState.Allowed || slots.Count == 0)
            return false;
        int slot;
        if (match == 2)
        {
            // Home is the first listed slot.
            slot = slots[0];
        }
        else
        {
            int index = -1;
            for (int i = 0; i < slots.Count && index < 0; i++)
                if (slots[i] == context.CoreState.FocusedSlot)
                    index = i;
            // From an unlisted slot, next starts at the first slot and previous at the last.
            int target = index < 0 ? (match > 0 ? 0 : slots.Count - 1) : index + match;
            bool wrap = match > 0 ? focusCycling.WrapNext : focusCycling.WrapPrevious;
            slot = target >= 0 && target < slots.Count ? slots[target]
                : wrap ? slots[(target + slots.Count) % slots.Count] : 0;
        }
        if (slot == 0)
            return false;
        QueueSlotFocus(slot, context);
        return true;
    }

    /// <summary>
    /// One binding in text form: modifiers, then one input, joined by '+'. For example
    /// "Ctrl+Shift+F2", "Alt+MouseX1" or "WheelDown". Mouse codes are the virtual-key codes the
    /// hook uses, and wheel codes are the direction. Text that does not parse binds nothing. A
    /// class, so the hook's fields hold references and the hook loads where WPF does not run.
    /// </summary>
    internal sealed record InputBinding(FocusCycleInputKind Kind, int Code, RawInput.ModifierKeys Modifiers)
    {
        internal static readonly InputBinding Unbound = new(default, 0, RawInput.ModifierKeys.None);
        private static readonly RawInput.ModifierKeysConverter ModifierText = new();
        private static readonly RawInput.KeyConverter KeyText = new();
        private static readonly string[] MouseNames = ["", "MouseLeft", "MouseRight", "", "MouseMiddle", "MouseX1", "MouseX2"];

        public static InputBinding Parse(string? text)
        {
            string[] parts = (text ?? string.Empty).Split('+', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return Unbound;
            try
            {
                RawInput.ModifierKeys modifiers = parts.Length == 1 ? RawInput.ModifierKeys.None
                    : (RawInput.ModifierKeys)ModifierText.ConvertFromInvariantString(string.Join('+', parts[..^1]))!;
                string input = parts[^1];
                int mouse = Array.FindIndex(MouseNames, name => name.Equals(input, StringComparison.OrdinalIgnoreCase));
                if (mouse > 0)
                    return new(FocusCycleInputKind.MouseButton, mouse, modifiers);
                if (input.Equals("WheelUp", StringComparison.OrdinalIgnoreCase) || input.Equals("WheelDown", StringComparison.OrdinalIgnoreCase))
                    return new(FocusCycleInputKind.Wheel, input.Length == 7 ? 1 : -1, modifiers);
                var key = (RawInput.Key)KeyText.ConvertFromInvariantString(input)!;
                return new(FocusCycleInputKind.Keyboard, RawInput.KeyInterop.VirtualKeyFromKey(key), modifiers);
            }
            catch (Exception exception) when (exception is NotSupportedException or ArgumentException or FormatException)
            {
                return Unbound;
            }
        }

        public override string ToString()
        {
            string input = Kind switch
            {
                FocusCycleInputKind.Keyboard => KeyText.ConvertToInvariantString(RawInput.KeyInterop.KeyFromVirtualKey(Code)) ?? string.Empty,
                FocusCycleInputKind.MouseButton when Code is > 0 and < 7 => MouseNames[Code],
                FocusCycleInputKind.Wheel => Code > 0 ? "WheelUp" : "WheelDown",
                _ => string.Empty
            };
            return Modifiers == RawInput.ModifierKeys.None || input.Length == 0
                ? input
                : ModifierText.ConvertToInvariantString(Modifiers) + "+" + input;
        }
    }
}
