using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace LastEpochMultiPilot
{
    /// <summary>
    /// Name, Button and Trigger change without raising a notification; only Shared and Keyboard go
    /// through Set.
    /// </summary>
    public sealed class ActionBinding : Observable
    {
        ushort btn;
        bool shr;
        string keyboardCache;
        int keyboardCode;
        // ModifierKeys flags kept as an int, so the model loads where WPF does not run.
        int keyboardModifiers;

        public string Name { get { return this.name; } set { this.name = value; } }

        public ushort Button { get { return this.btn; } set { this.btn = value; } }

        public string Trigger { get { return this.trigger; } set { this.trigger = value; } }

        public bool Shared { get { return this.shr; } set { this.Set(ref this.shr, value, Resources.LookupData.Gi()); } }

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
        /// Builds fresh instances on every call, so callers can edit the returned bindings without
        /// touching later defaults.
        /// </summary>
        public static List<ActionBinding> Defaults()
        {
            // The capacity of 12 matches the entries below; each Button value is a distinct
            // single-bit flag.
            var actions = new List<ActionBinding>(12)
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
            return actions;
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
