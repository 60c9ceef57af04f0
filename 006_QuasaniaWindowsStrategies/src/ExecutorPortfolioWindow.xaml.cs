/*
 * A dialog that shows one executor item, bound through the DataContext the constructor sets.
 * Export asks for a CSV path, awaits the view model's export and logs success, cancellation or the
 * error, while another button asks the view model to cancel.
 */
using System;
using System.Windows;
using Quasania.Core.Controllers;
using Quasania.ViewModels.Strategies.Executor;

namespace Quasania.Windows.Strategies {
    public partial class ExecutorPortfolioWindow : Window {
        public ExecutorPortfolioWindow(ExecutorItemViewModel executorItemViewModel) {
            this.InitializeComponent();

            // The handlers cast DataContext back to ExecutorItemViewModel, so it must keep that
            // type.
            DataContext = executorItemViewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = true;
        }

        /// <summary>
        /// Writes the run's trades to the CSV file the user names; the progress bar follows it.
        /// </summary>
        private async void ExportButton_Click(object sender, RoutedEventArgs e) {
            var executor = (ExecutorItemViewModel)DataContext;
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", FileName = executor.Name + " trades.csv" };
            // ShowDialog returns false or null when the user dismisses it, so nothing is exported.
            if (dialog.ShowDialog(this) != true) {
                return;
            }
            try {
                // A false result from the export is logged as a cancellation.
                LogController.Print(await executor.ExportTradesAsync(dialog.FileName)
                    ? "Trades exported to " + dialog.FileName + "."
                    : "Export of the trades cancelled.");
            }
            catch (Exception ex) {
                // Catching here keeps an exception in this async void handler from being rethrown
                // on the UI thread.
                LogController.Print("Export of the trades failed: " + ex.Message);
            }
        }

        private void CancelExportButton_Click(object sender, RoutedEventArgs e) {
            ((ExecutorItemViewModel)DataContext).CancelExport();
        }
    }
}
