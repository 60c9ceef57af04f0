/*
 * Edits an order object bound as DataContext in a property grid. OK closes with true after pushing
 * the focused text box, and the expander buttons fold property rows.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Quasania.Core.UI.Windows
{
    public partial class OrderWindow : Window
    {
        public OrderWindow(object instrument)
        {
            DataContext = instrument;
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Enter clicks this default button without taking focus, so the box being edited is pushed here.
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            DialogResult = true;
        }

        private void PropertyExpander_Click(object sender, RoutedEventArgs e)
        {
            // Ignored unless the sender is a Button whose DataContext is a property grid row. Each
            // click flips that row's IsExpanded.
            var b = sender as Button;
            if (b != null)
            {
                var p = b.DataContext as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
                if (p != null)
                {
                    p.IsExpanded = !p.IsExpanded;
                }
            }
        }
    }
}
