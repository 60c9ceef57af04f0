using System;
using System.Windows;
using Quasania.Core.Controllers;

namespace Quasania
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The log panel: messages newest first, with Clear.
        /// </summary>
        public LogController Log => LogController.Instance;

        /// <summary>
        /// The debug panel: with Clear and Copy.
        /// </summary>
        public DebugController Debug => DebugController.Instance;

        /// <summary>
        /// Sends a test alert to the configured account through the configured SMTP server.
        /// </summary>
        private async void SendTestEmail_Click(object sender, RoutedEventArgs e)
        {
            var options = SystemOptions.Instance;
            if (string.IsNullOrEmpty(options.EmailHost) || options.EmailPort <= 0 || string.IsNullOrEmpty(options.EmailUsername))
            {
                LogController.Print("E-mail is not configured: set EmailHost, EmailPort and EmailUsername in the options.");
                return;
            }
            try
            {
                await EmailService.Instance.SendEmail(options.EmailUsername, "Quasania", "Test alert from Quasania.");
                LogController.Print("Test e-mail sent to " + options.EmailUsername + ".");
            }
            catch (Exception ex)
            {
                LogController.Print("Test e-mail failed: " + ex.Message);
            }
        }
    }
}
