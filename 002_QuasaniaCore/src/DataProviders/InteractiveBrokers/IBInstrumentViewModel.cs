/*
 * Only ConnectionName holds state of its own and raises PropertyChanged; the forwarded contract
 * values never notify, so a binding sees a changed DataModel value only when it reads again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// One found contract in the instrument manager's list. The contract's values read straight
    /// from DataModel; ViewInstrumentCommand shows all of them in the instrument window.
    /// </summary>
    public class IBInstrumentViewModel : IInstrumentViewModel, INotifyPropertyChanged
    {
        private string _connectionName;

        public IBInstrumentViewModel(IBInstrument dataModel)
        {
            DataModel = dataModel;
            // ViewObject is the same IBInstrument, so the window shows the model itself rather
            // than this wrapper.
            ViewObject = dataModel;
            ViewInstrumentCommand = new OperationCommand(View);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IBInstrument DataModel { get; }

        public object ViewObject { get; }

        public OperationCommand ViewInstrumentCommand { get; set; }

        public string ConnectionName
        {
            get => _connectionName;
            set
            {
                // Assigning an equal name raises no event, so setting the same connection again
                // does not refresh bound views.
                if (_connectionName != value)
                {
                    _connectionName = value;
                    OnPropertyChanged();
                }
            }
        }

        public int ConId => DataModel.ConId;

        public string Type => DataModel.Type;

        public string Symbol => DataModel.Symbol;

        public string LocalSymbol => DataModel.LocalSymbol;

        public string LongName => DataModel.LongName;

        public string Exchange => DataModel.Exchange;

        public string Currency => DataModel.Currency;

        public string Multiplier => DataModel.Multiplier;

        public double MinTick => DataModel.MinTick;

        public string TradingHours => DataModel.TradingHours;

        private void View(object parameter)
        {
            // ShowDialog blocks until the window closes; the command's parameter is ignored.
            new InstrumentWindow(ViewObject).ShowDialog();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, so the setter above reports
            // "ConnectionName" without spelling it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
