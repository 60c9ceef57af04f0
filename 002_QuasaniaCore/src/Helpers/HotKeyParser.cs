/*
 * Turns text such as "Ctrl+Shift+F5" into a HotKey. Each '+'-separated segment either adds a
 * modifier flag or, if it names a Key value, sets the key. Null, blank or key-less input yields
 * null instead of throwing.
 */
namespace Quasania.Core.Helpers;

using System;
using System.Windows.Input;

using Quasania.Core.UI.Controls;

public static class HotKeyParser
{
    public static HotKey Parse(string hotkeyString)
    {
        if (string.IsNullOrWhiteSpace(hotkeyString))
        {
            return null;
        }

        // Segments are trimmed, so the stored form "Ctrl + F1" parses; empty segments are dropped,
        // so "Ctrl++A" parses like "Ctrl+A"; a "+" key itself cannot be expressed.
        var hkParts = hotkeyString.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var modifiers = ModifierKeys.None;
        var key = Key.None;

        foreach (var part in hkParts)
        {
            if (part.Equals("Ctrl", StringComparison.OrdinalIgnoreCase))
            {
                modifiers |= ModifierKeys.Control;
            }
            else if (part.Equals("Alt", StringComparison.OrdinalIgnoreCase))
            {
                modifiers |= ModifierKeys.Alt;
            }
            else if (part.Equals("Shift", StringComparison.OrdinalIgnoreCase))
            {
                modifiers |= ModifierKeys.Shift;
            }
            else if (part.Equals("Win", StringComparison.OrdinalIgnoreCase))
            {
                modifiers |= ModifierKeys.Windows;
            }
            else if (Enum.TryParse(part, true, out Key parsedKey))
            {
                key = parsedKey;
            }
        }

        // Modifiers alone, e.g. "Ctrl+Alt", leave key at None and so produce null.
        if (key == Key.None)
        {
            return null;
        }

        return new HotKey(key, modifiers);
    }
}
