/*
 * Holds a key and its modifiers, both fixed at construction, and turns them into display text: the
 * modifiers first, each followed by " + ", then the key.
 */
using System.Text;
using System.Windows.Input;

namespace Quasania.Core.UI.Controls
{
    /// <summary>
    /// A key with its modifiers; ToString gives the text HotKeyParser reads back, e.g. "Ctrl + F1".
    /// </summary>
    public class HotKey
    {
        public Key Key { get; }

        public ModifierKeys Modifiers { get; }

        public HotKey(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            // The order is always Ctrl, Shift, Alt, Win, however the flags were combined:
            // Shift|Control with F1 gives "Ctrl + Shift + F1".
            if (Modifiers.HasFlag(ModifierKeys.Control))
            {
                text.Append("Ctrl + ");
            }
            if (Modifiers.HasFlag(ModifierKeys.Shift))
            {
                text.Append("Shift + ");
            }
            if (Modifiers.HasFlag(ModifierKeys.Alt))
            {
                text.Append("Alt + ");
            }
            if (Modifiers.HasFlag(ModifierKeys.Windows))
            {
                text.Append("Win + ");
            }
            // The key's enum name, so with no modifiers the text is only, e.g., "F1".
            text.Append(Key);
            return text.ToString();
        }
    }
}
