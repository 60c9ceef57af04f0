using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace Quasania.Core.UI.Windows
{
    /// <summary>
    /// Interaction logic for InstrumentWindow.xaml
    /// </summary>
    public partial class InstrumentWindow : Window
    {
        /// <summary>
        /// DataContext is set before InitializeComponent so bindings resolve against the instrument
        /// on first load.
        /// </summary>
        public InstrumentWindow(object instrument)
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

        /// <summary>
        /// Toggles the property grid row that owns the clicked button; other senders are ignored.
        /// </summary>
        private void PropertyExpander_Click(object sender, RoutedEventArgs e)
        {
            var b = sender as Button;
            if (b != null)
            {
                var p = b.DataContext as PropertyItem;
                if (p != null)
                {
                    p.IsExpanded = !p.IsExpanded;
                }
            }
        }
    }
}
