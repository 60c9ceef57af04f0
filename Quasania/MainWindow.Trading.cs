/*
 * Button and list handlers for the trading tabs on the main window. They read the selection from a
 * TradingViewModel that is created on first access, open dialogs for connections, instruments and
 * orders, and pass the resulting work to the view model. Most actions go through Run, which awaits
 * the work and reports any exception both in the log and in a message box, so a failure leaves the
 * window open. Instrument lists are reloaded on the UI thread whenever an instrument manager
 * reports new instruments.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Quasania.Core.Classes;
using Quasania.Core.Classes.Behaviors;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.Market;
using Quasania.Core.UI.Views;
using Quasania.Core.UI.Windows;
using Quasania.Model.Model;

namespace Quasania
{
    /// <summary>
    /// The Connections, Orders and Account tabs: the windows they open.
    /// </summary>
    public partial class MainWindow
    {
        private TradingViewModel _trading;

        /// <summary>
        /// The view model is created on first use, whether from a binding or a handler.
        /// </summary>
        public TradingViewModel Trading => _trading ??= new TradingViewModel();

        #region Connections

        /// <summary>
        /// Edits the chosen data provider's options in InstrumentParamWindow (a connection needs a
        /// name of its own), then stores and lists the connection.
        /// </summary>
        private void AddConnection_Click(object sender, RoutedEventArgs e)
        {
            var provider = Trading.SelectedDataProvider;
            if (provider == null)
            {
                // Without a provider nothing is created, and the user gets a message in the log
                // instead.
                LogController.Print("Add connection: choose a data provider.");
                return;
            }

            var options = Session.CreateOptions(provider);
            // Invoked through reflection, and only when the options type has a public
            // SetConnectionType(ConnectionType). Otherwise ?. skips the call and the selected type
            // is not applied.
            options.GetType().GetMethod("SetConnectionType", new[] { typeof(ConnectionType) })?.Invoke(options, new object[] { Trading.SelectedConnectionType });
            // The connection is stored only when the dialog ends with true. IsInvalidConnection is
            // handed to the window as its check.
            if (new InstrumentParamWindow(options, Session.Instance.IsInvalidConnection) { Owner = this }.ShowDialog() == true)
            {
                // AddConnection is synchronous and is wrapped in a completed task, so whatever it
                // throws still reaches Run's handler.
                Run(() =>
                {
                    Trading.AddConnection(options);
                    return Task.CompletedTask;
                });
            }
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no connection is selected or when the selected connection is not a
            // ConnectionBase.
            if (Trading.SelectedConnection?.Connection is ConnectionBase connection)
            {
                Run(() => Trading.Connect(connection));
            }
        }

        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            if (Trading.SelectedConnection?.Connection is ConnectionBase connection)
            {
                // Disconnect is passed as a method group, so it must return a Task to fit
                // Func<Task>.
                Run(connection.Disconnect);
            }
        }

        /// <summary>
        /// Shows the connection's instrument manager in its provider's instruments view: the view
        /// named after the provider's instrument class ({InstrumentType.Name}sView), else
        /// NoTemplateView. The instruments it adds are listed again.
        /// </summary>
        private void Instruments_Click(object sender, RoutedEventArgs e)
        {
            if (Trading.SelectedConnection?.Connection is not ConnectionBase connection)
            {
                return;
            }

            var manager = connection.CreateInstrumentManager();
            // Dispatcher.InvokeAsync queues the reload on this window's thread, whichever thread
            // raises InstrumentsAdded.
            manager.InstrumentsAdded += _ => Dispatcher.InvokeAsync(Trading.LoadInstruments);
            // Example: an instrument class named Share makes the lookup search its own assembly
            // for a FrameworkElement type named SharesView. With no InstrumentType, or no such
            // type, viewType is null.
            var viewType = connection.InstrumentType?.Assembly.GetTypes()
                .FirstOrDefault(a => a.Name == connection.InstrumentType.Name + "sView" && typeof(FrameworkElement).IsAssignableFrom(a));
            // Activator.CreateInstance needs a public parameterless constructor on the chosen
            // view.
            var view = (FrameworkElement)Activator.CreateInstance(viewType ?? typeof(NoTemplateView));
            view.DataContext = manager;
            // Opened with Show, not ShowDialog, so instrument windows stay open beside the main
            // window.
            new Window { Title = connection.Name + ": instruments", Content = view, Owner = this, Width = 640, Height = 480 }.Show();
        }

        private void StoredInstrument_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Trading.SelectedInstrument is Instrument instrument)
            {
                new InstrumentWindow(instrument) { Owner = this }.ShowDialog();
            }
        }

        #endregion

        #region Orders

        private void NewOrder_Click(object sender, RoutedEventArgs e)
        {
            // The whole flow runs inside Run, so a failure while creating or submitting the order
            // is reported the same way.
            Run(async () =>
            {
                var order = await Trading.NewOrder();
                // A null order means nothing is shown; the order is submitted only when the window
                // ends with true.
                if (order != null && new OrderWindow(order) { Owner = this }.ShowDialog() == true)
                {
                    await Trading.SubmitOrder(order);
                }
            });
        }

        private void ChangeOrder_Click(object sender, RoutedEventArgs e)
        {
            if (Trading.SelectedOrder is not Order order)
            {
                return;
            }

            // The window edits a clone, so cancelling leaves the listed order untouched.
            // ChangeOrder receives both the original and the edited copy.
            var changed = (Order)order.Clone();
            if (new OrderWindow(changed) { Owner = this }.ShowDialog() == true)
            {
                Run(() => Trading.ChangeOrder(order, changed));
            }
        }

        private void CancelOrder_Click(object sender, RoutedEventArgs e)
        {
            // The order is cancelled only after the user confirms.
            if (Trading.SelectedOrder is Order order && ConfirmationWindow.Show("Cancel the order " + order.Guid + "?"))
            {
                Run(() => Trading.CancelOrder(order));
            }
        }

        /// <summary>The order list's columns: shown, hidden and widths, saved as its layout.</summary>
        private void OrderColumns_Click(object sender, RoutedEventArgs e)
        {
            // ToList hands the window a separate list. The GridColumnInfo objects in it are the
            // same ones the current columns use.
            var columns = Trading.OrderColumns.Columns.ToList();
            if (new ViewSettingsWindow(columns) { Owner = this }.ShowDialog() == true)
            {
                // The columns are replaced with a new collection and the layout is saved only when
                // the dialog ends with true.
                Trading.OrderColumns.Columns = new ObservableCollection<GridColumnInfo>(columns);
                Trading.OrderColumns.SaveLayout();
            }
        }

        /// <summary>The column behaviour builds the order list's columns from the saved layout.</summary>
        private void OrdersList_Initialized(object sender, EventArgs e)
        {
            // The behaviour is attached as soon as the list is initialized, so the saved columns
            // are built before the list is first shown.
            Interaction.GetBehaviors((ListView)sender).Add(new ListViewColumnCustomizationBehavior { GridColumnCustomization = Trading.OrderColumns });
        }

        #endregion

        /// <summary>A failure shows in a message box and the log.</summary>
        private static async void Run(Func<Task> action)
        {
            // Run is async void, so an exception left uncaught would escape to the dispatcher.
            // Catching it here reports the failure instead.
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                LogController.Print(ex.Message);
                MessageBoxWindow.Show(ex.Message);
            }
        }
    }
}
