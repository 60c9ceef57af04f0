using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.Controls.ConnectionControls
{
    /// <summary>
    /// A field of a connection's form. ShowConnection, attached to the form's controls, says
    /// whether the connection's name is shown; nothing in the tree reads it yet.
    /// </summary>
    public class ConnectionTextBox : TextBox
    {
        public static readonly DependencyProperty ShowConnectionProperty =
            DependencyProperty.RegisterAttached("ShowConnection", typeof(bool), typeof(ConnectionTextBox),
                new PropertyMetadata(false));

        public static void SetShowConnection(DependencyObject element, bool value)
        {
            element.SetValue(ShowConnectionProperty, value);
        }

        public static bool GetShowConnection(DependencyObject element)
        {
            return (bool)element.GetValue(ShowConnectionProperty);
        }
    }
}
