using System.Windows;
using Quasania.ViewModels.Strategies.Executor;

namespace Quasania.Windows.Strategies {
    public partial class ExecutorPortfolioWindow : Window {
        public ExecutorPortfolioWindow(ExecutorItemViewModel executorItemViewModel) {
            this.InitializeComponent();

            // Bindings in the XAML resolve against this executor view model.
            DataContext = executorItemViewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns true
            // to the caller.
            DialogResult = true;
        }
    }
}
