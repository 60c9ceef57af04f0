/*
 * Named group of hotkey values keyed by string. The constructor starts it with an empty map, and
 * ToString returns the name for display.
 */
using System.Collections.Generic;

namespace Quasania.Core.Classes.HotKeys
{
    public class HotkeySection
    {
        public string Name { get; set; }
        public Dictionary<string, HotkeyValue> HotkeyValues { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public HotkeySection()
        {
            HotkeyValues = new();
        }
    }
}
