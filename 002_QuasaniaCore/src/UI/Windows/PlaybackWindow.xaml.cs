/*
 * Hosts replay controls bound to a Playback instance. The slider handlers run its commands around
 * a drag, and closing the window disconnects the session's playback.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Playback;

namespace Quasania.Core.UI.Windows
{
    /// <summary>
    /// Interaction logic for PlaybackWindow.xaml
    /// </summary>
    public partial class PlaybackWindow : Window
    {
        private readonly Playback _playback;

        public PlaybackWindow(Playback playback)
        {
            InitializeComponent();
            _playback = playback;
            DataContext = playback;
            // Disconnects through Session.Instance, not the _playback field, each time this window
            // closes.
            Closed += (s, e) => Session.Instance.Playback.Disconnect();
        }

        private void slider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Preview events tunnel, so this runs before the slider itself handles the press.
            _playback.PlayStopCommand.Execute(false);
        }

        private void slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on release, pairing with the press handler. Both handlers pass false as the
            // command parameter.
            _playback.ResetCommand.Execute(false);
        }

        /// <summary>
        /// Moves the replay to the date and time chosen in GoToDateWindow.
        /// </summary>
        private void GoToDate_Click(object sender, RoutedEventArgs e)
        {
            new GoToDateWindow(_playback) { Owner = this }.ShowDialog();
        }
    }
}
