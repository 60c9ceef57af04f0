/*
 * Collects a preset name into the given view model through bindings. The button closes the dialog
 * with true.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xaml;
using Quasania.Core.ViewModels;

namespace Quasania.Core.UI.Windows.Presets
{
    /// <summary>
    /// Interaction logic for PresetNameWindow.xaml
    /// </summary>
    public partial class PresetNameWindow : Window
    {
        public PresetNameWindow(ViewModelBase viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Without this, ShowDialog returns false or null and the caller sees no confirmation.
            DialogResult = true;
        }
    }
}
