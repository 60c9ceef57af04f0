using System.Windows;
using Microsoft.EntityFrameworkCore;
using Quasania.DB.DAL;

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
            using (var context = new DbContextFactory().GetContext())
            {
                context.Database.Migrate();
            }

            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
