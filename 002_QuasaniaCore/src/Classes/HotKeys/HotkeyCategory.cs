/*
 * Named group of hotkey sections keyed by string. The constructor starts it with an empty map, and
 * ToString returns the name for display.
 */
using System.Collections.Generic;

namespace Quasania.Core.Classes.HotKeys
{
    public class HotkeyCategory
	{
		public string Name { get; set; }
		public Dictionary<string, HotkeySection> HotkeySections { get; set; }
		public bool IsSelected { get; set; }

		public override string ToString()
		{
			return Name;
		}

        public HotkeyCategory()
        {
            HotkeySections = new();
        }
    }
}
