using System.Windows;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Classes;
using Quasania.Core.Classes.Themes;
using Quasania.Core.Controllers;
using Quasania.Core.Managers;

namespace Quasania
{
    /// <summary>
    /// The program's start: prepares the services the terminal needs, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Creates or upgrades the settings database before any window reads it.
            using (var context = Session.Instance.DbContextFactory.GetContext())
            {
                context.Database.Migrate();
            }

            // Options first: the log reads LogInFile, the theme the Display colours.
            SystemOptions.Instance.Load();
            LogController.Init();
            // The debug output posts to the context of the thread that first reads it: the UI thread.
            _ = DebugController.Instance;
            ThemeManager.Instance.ApplyTheme(new Theme { Name = "Default", Options = SystemOptions.Instance.DisplayOptions });
            if (!string.IsNullOrEmpty(SystemOptions.Instance.EmailHost) && SystemOptions.Instance.EmailPort > 0)
            {
                _ = EmailService.Instance;
            }
            else
            {
                LogController.Print("E-mail alerts are off: no SMTP host and port in the options.");
            }
            LogController.Print("Quasania started.");

            // The server addresses (start argument --server) and client; the main window signs in.
            ServerSession.Configure(e.Args);

            MainWindow = new MainWindow();
            MainWindow.Show();

            // The user's CompileOnStart: the custom project is compiled in the background.
            if (BuildController.Instance.CompileOnStart)
            {
                Task.Run(((MainWindow)MainWindow).CompileCustomProject);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            ServerSession.Logout();
            base.OnExit(e);
        }
    }
}
