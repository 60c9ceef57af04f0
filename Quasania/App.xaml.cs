using System.Windows;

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

            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
