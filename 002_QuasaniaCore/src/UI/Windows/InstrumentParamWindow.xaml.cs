/*
 * Edits an instrument's parameters on a view model and closes with true only when the optional
 * check lets it through.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xaml;
using Quasania.Core.UI.Windows;
using Quasania.Core.ViewModels;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Quasania.Core.UI.Windows
{
    public partial class InstrumentParamWindow : Window
    {
        /// <summary>
        /// Called with the DataContext on OK. A true result keeps the window open, and null skips
        /// the check.
        /// </summary>
        private Func<Object, bool> _check = null;
        public InstrumentParamWindow(ViewModelBase viewModel, Func<Object, bool> check)
        {
            InitializeComponent();
            DataContext = viewModel;
            _check = check;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Enter clicks this default button without taking focus, so the box being edited is pushed here.
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            if (_check!=null && _check((object)DataContext))
            {
                // The error text is passed as the message, and the empty caption keeps
                // MessageBoxWindow's XAML title.
                MessageBoxWindow.Show("Ошибка", "");
                return;
            }
            else
            {
                DialogResult = true;
            }
        }
    }
}
