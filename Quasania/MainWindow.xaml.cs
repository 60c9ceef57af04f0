using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quasania.Core.Classes;
using Quasania.Core.Classes.HotKeys;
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
        /// The options panel: preferences and hotkeys, written to the settings database by Save.
        /// </summary>
        public SystemOptions Options => SystemOptions.Instance;

        public IReadOnlyCollection<TimeZoneInfo> TimeZones { get; } = TimeZoneInfo.GetSystemTimeZones();

        public List<LanguageObject> Languages { get; } =
        [
            new LanguageObject { Name = "English", Code = "en-US" },
            new LanguageObject { Name = "Русский", Code = "ru-RU" }
        ];

        public List<HotkeyValue> HotkeyValues => SystemOptions.Instance.HotkeyCategories.Values
            .SelectMany(category => category.HotkeySections.Values)
            .SelectMany(section => section.HotkeyValues.Values)
            .ToList();

        private void SaveOptions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemOptions.Instance.Save();
                LogController.Print("Options saved.");
            }
            catch (Exception ex)
            {
                LogController.Print("Options could not be saved: " + ex.Message);
            }
        }

        private void CompileCustomProject_Click(object sender, RoutedEventArgs e)
        {
            Task.Run(CompileCustomProject);
        }

        /// <summary>
        /// Compiles the custom project (CstPrjPath) and loads it; errors go to the log, and so do the
        /// strategies of a successful build.
        /// </summary>
        public void CompileCustomProject()
        {
            LogController.Print("Compiling the custom project...");
            if (BuildController.Instance.Compile())
            {
                LogController.Print("Custom project compiled. Strategies: " + string.Join(", ", BuildController.Instance.Strategies.Select(type => type.Name)));
            }
        }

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

        /// <summary>
        /// Replays the candle CSV files the user picks, one per instrument, named by its symbol.
        /// </summary>
        private async void Playback_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Candle files (*.csv)|*.csv", Multiselect = true };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }
            try
            {
                var playback = Session.Instance.Playback;
                playback.Load(dialog.FileNames);
                await playback.Connect();
                new Quasania.Core.UI.Windows.PlaybackWindow(playback) { Owner = this }.Show();
            }
            catch (Exception ex)
            {
                LogController.Print("Playback could not be loaded: " + ex.Message);
            }
        }
    }
}
