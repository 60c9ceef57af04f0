/*
 * Shows the given grid column settings list as DataContext for the XAML, and the button closes the
 * dialog with a true result.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Quasania.Core.Classes;


namespace Quasania.Core.UI.Windows
{
    public partial class ViewSettingsWindow : Window
    {
        public ViewSettingsWindow(List<GridColumnInfo> columnInfos)
        {
            InitializeComponent();
            DataContext = columnInfos;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
