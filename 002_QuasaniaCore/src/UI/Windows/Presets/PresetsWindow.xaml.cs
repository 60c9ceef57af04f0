/*
 * Presets dialog whose handlers close it with a true DialogResult only when the view model's
 * PresetFormMode matches the action. That means a label double-click in Read mode,
 * btnChooseStrategyCancel_Click in Save mode once CheckName returns true, and btnSave_Click in
 * Edit mode; in any other case the window stays open.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.ViewModels.Presets;

namespace Quasania.Core.UI.Windows.Presets
{
    public partial class PresetsWindow : Window
    {
        private PresetsViewModel _presetsViewModel;

        public PresetsWindow(PresetsViewModel presetsViewModel)
        {
            _presetsViewModel = presetsViewModel;
            // DataContext is set before InitializeComponent so that the XAML bindings resolve
            // against the view model as they load.
            this.DataContext = presetsViewModel;

            InitializeComponent();
        }

        private void Label_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (_presetsViewModel.PresetFormMode == PresetFormModeEnum.Read)
                DialogResult = true;
        }

        private void btnChooseStrategyCancel_Click(object sender, RoutedEventArgs e)
        {          
            if (_presetsViewModel.PresetFormMode == PresetFormModeEnum.Save && _presetsViewModel.CheckName())
                DialogResult = true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_presetsViewModel.PresetFormMode == PresetFormModeEnum.Edit)
                DialogResult = true;
        }
    }
}
