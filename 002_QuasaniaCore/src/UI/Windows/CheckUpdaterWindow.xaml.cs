using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Threading.Tasks;
using Quasania.Core.UI.Controls;

namespace Quasania.Core.UI.Windows
{
    public partial class CheckUpdaterWindow : Window
    {
        private readonly Action<string> _action;
        private readonly string _url;

        /// <summary>
        /// Shows the offer text; the download runs only after the user accepts, and the dialog then
        /// closes with true (false when Cancel closed it during the download).
        /// </summary>
        public CheckUpdaterWindow(string message, Action<string> action, string url)
        {
            _action = action;
            _url = url;
            InitializeComponent();
            lMessage.Text = message;
        }

        public static bool Show(string message, Action<string> action, string url)
        {
            var wnd = new CheckUpdaterWindow(message, action, url);
            return wnd.ShowDialog().GetValueOrDefault();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            indicator.Visibility = Visibility.Visible;
            lMessage.Visibility = Visibility.Collapsed;
            btnYes.Visibility = Visibility.Collapsed;
            btnNo.Visibility = Visibility.Collapsed;
            stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
            btnCancel.Visibility = Visibility.Visible;
            lMessageDownload.Visibility = Visibility.Visible;
            // The action runs on a pool thread so the window stays responsive; it must not touch
            // WPF controls directly. If it throws, DialogResult is never set; after Cancel the
            // window is closed already and keeps its false result.
            await Task.Run(() => _action.Invoke(_url));
            if (IsVisible)
            {
                DialogResult = true;
            }
        }
    }
}
