using System.Collections.Generic;
using System.Windows.Input;

namespace LastEpochMultiPilot
{
    /// <summary>
    /// Name, Button and Trigger change without raising a notification; only Shared and Keyboard go
    /// through Set.
    /// </summary>
    public sealed class ActionBinding : Observable
    {
        ushort button;
        bool shared;
        // The Keyboard text that keyboardCode and keyboardModifiers were parsed from; null when
        // they must be parsed again.
        string? keyboardCache;
        int keyboardCode;
        // ModifierKeys flags kept as an int, so the model loads where WPF does not run.
        int keyboardModifiers;

        public string Name { get { return this.name; } set { this.name = value; } }

        public ushort Button { get { return this.button; } set { this.button = value; } }

        public string Trigger { get { return this.trigger; } set { this.trigger = value; } }

        public bool Shared { get { return this.shared; } set { this.Set(ref this.shared, value, Resources.LookupData.Gi()); } }

        public string Keyboard
        {
            get { return this.keyboard; }
            set
            {
                // The cached keyboard value is dropped only when Set reports a change, so
                // assigning the same string keeps the cache.
                if (this.Set(ref this.keyboard, value, Resources.LookupData.GJ()))
                    keyboardCache = null;
            }
        }

        /// <summary>
        /// The virtual-key code and ModifierKeys flags of Keyboard, parsed once per text. A code of
        /// 0 means the text names no key.
        /// </summary>
        public (int Code, int Modifiers) KeyboardKey()
        {
            if (keyboardCache != this.keyboard)
            {
                (keyboardCode, keyboardModifiers) = ParseKeyboard(this.keyboard);
                keyboardCache = this.keyboard;
            }
            return (keyboardCode, keyboardModifiers);
        }

        /// <summary>
        /// Reads the text the key captures write, in FocusCycleHook.InputBinding's form: modifiers,
        /// then one key, joined by '+' ("Ctrl+Shift+F2"). Text that names no keyboard key gives
        /// (0, 0).
        /// </summary>
        public static (int Code, int Modifiers) ParseKeyboard(string? text)
        {
            var binding = Bootstrap.FocusCycleHook.InputBinding.Parse(text);
            return binding.Kind == FocusCycleInputKind.Keyboard ? (binding.Code, binding.Modifiers) : (0, 0);
        }

        /// <summary>
        /// The buttons offered for warping: each controller button once, under its first name or
        /// under the stored name of it; a stored shortcut that is none of them stays on offer.
        /// </summary>
        public static string[] ButtonChoices(string stored) => ControllerButtons.Keys.Append(stored)
            .GroupBy(ParseButtons).Select(names => names.Contains(stored) ? stored : names.First()).ToArray();

        /// <summary>
        /// XInput button bits by name, with the short names of the same buttons.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, ushort> ControllerButtons = new Dictionary<string, ushort>(StringComparer.OrdinalIgnoreCase)
        {
            ["DPadUp"] = 0x0001, ["DPadDown"] = 0x0002, ["DPadLeft"] = 0x0004, ["DPadRight"] = 0x0008,
            ["Start"] = 0x0010, ["Menu"] = 0x0010, ["Back"] = 0x0020, ["View"] = 0x0020, ["LeftThumb"] = 0x0040,
            ["LS"] = 0x0040, ["RightThumb"] = 0x0080, ["RS"] = 0x0080, ["LeftShoulder"] = 0x0100, ["LB"] = 0x0100,
            ["RightShoulder"] = 0x0200, ["RB"] = 0x0200, ["A"] = 0x1000, ["B"] = 0x2000, ["X"] = 0x4000, ["Y"] = 0x8000
        };

        /// <summary>
        /// The XInput bits of buttons held together, named and joined by '+' ("LB+RB"); 0 when a
        /// name is unknown.
        /// </summary>
        public static ushort ParseButtons(string? text)
        {
            ushort buttons = 0;
            foreach (var part in (text ?? string.Empty).Split('+', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
            {
                if (!ControllerButtons.TryGetValue(part, out var bit)) return 0;
                buttons |= bit;
            }
            return buttons;
        }

        /// <summary>
        /// Builds fresh instances on every call, so callers can edit the returned bindings without
        /// touching later defaults.
        /// </summary>
        public static List<ActionBinding> Defaults()
        {
            // The capacity of 12 matches the entries below; each Button value is a distinct
            // single-bit flag.
            return new List<ActionBinding>(12)
            {
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gj(), Button = 0x1000, Shared = true,
                    Keyboard = Resources.LookupData.GK()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gk(), Button = 0x2000, Shared = true,
                    Keyboard = Resources.LookupData.GL()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gl(), Button = 0x4000, Shared = true,
                    Keyboard = Resources.LookupData.GM()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gm(), Button = 0x8000, Shared = true,
                    Keyboard = Resources.LookupData.GN()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gn(), Button = 0x0100, Shared = true,
                    Keyboard = Resources.LookupData.FX()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.GO(), Button = 0x0200, Shared = true,
                    Keyboard = Resources.LookupData.Go()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.GP(), Trigger = Resources.LookupData.Bd(), Shared = true,
                    Keyboard = Resources.LookupData.Gp()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.GQ(), Trigger = Resources.LookupData.BE(), Shared = true,
                    Keyboard = Resources.LookupData.ca()
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gq(), Button = 0x0001
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.GR(), Button = 0x0002
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.Gr(), Button = 0x0004
                },
                new ActionBinding()
                {
                    Name = Resources.LookupData.GS(), Button = 0x0008
                },
            };
        }

        /// <summary>
        /// The defaults that use a Trigger leave Button at 0, and the last four entries keep these
        /// initial Trigger and Keyboard values and stay unshared.
        /// </summary>
        string name = Resources.LookupData.s();
        string trigger = Resources.LookupData.s();
        string keyboard = Resources.LookupData.s();
    }
}
