using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Quasania.Core.UI.Windows
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow(string message)
        {
            InitializeComponent();
            lMessage.Text = message;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Empty caption keeps the XAML title. OK gives true; closing the window gives false.
        /// </summary>
        public static bool Show(string message, string caption = "")
        {
            var wnd = new MessageBoxWindow(message);
            if (!string.IsNullOrEmpty(caption))
            {
                wnd.Title = caption;
            }
            return wnd.ShowDialog().GetValueOrDefault();
        }
    }
}
