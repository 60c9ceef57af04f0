using System.Windows;
using System.Windows.Controls;

namespace Quasania
{
    /// <summary>
    /// Downloads a series' candles from the data server with the signed-in user's token.
    /// </summary>
    public partial class CandlesPanel : UserControl
    {
        public CandlesPanel()
        {
            InitializeComponent();
        }

        private async void Download_Click(object sender, RoutedEventArgs e)
        {
            status.Text = "Downloading...";
            status.Text = await ServerSession.DownloadCandles(provider.Text, type.Text, symbol.Text, timeFrame.Text, from.Text, to.Text);
        }
    }
}
