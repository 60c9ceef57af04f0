/*
 * Wraps one BitGetInstrument for binding in the instrument list and the instrument window. Symbol,
 * Base, Quote, Type, Filters, TickSize, MinLotSize and Notional read and write straight through to
 * the wrapped model, so edits here change that object. ConnectionName, IsReadOnly, LastPrice and
 * Vol24 live only in the view model and are filled in by the instrument manager. Each setter
 * raises PropertyChanged only when the new value differs from the current one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.BitGet
{
    public class BitGetInstrumentViewModel : INotifyPropertyChanged
    {

        private OperationCommand _viewInstrumentCommand;
        private string _connectionName;
        private BitGetInstrument _dataModel;
        private double _lastPrice;
        private double _vol24;
        public event PropertyChangedEventHandler PropertyChanged;
        public OperationCommand ViewInstrumentCommand { get=>_viewInstrumentCommand; set=>_viewInstrumentCommand=value; }
        /// <summary>
        /// Replacing the model raises only the DataModel change event, not the events of the
        /// pass-through properties that read from it.
        /// </summary>
        public BitGetInstrument DataModel
        {
            get => _dataModel;
            set
            {
                if (_dataModel != value)
                {
                    _dataModel = value;
                    OnPropertyChanged(nameof(DataModel));
                }
            }
        }
        private object _viewObject;
        public object ViewObject { get => _viewObject; set=>_viewObject=value; }
        /// <summary>
        /// Every pass-through getter dereferences DataModel, so the model must be non-null before
        /// anything binds to these properties.
        /// </summary>
        public string Symbol
        {
            get => DataModel.Symbol;
            set
            {
                if (DataModel.Symbol != value)
                {
                    DataModel.Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }
        public string Base
        {
            get => DataModel.BaseAsset;
            set
            {
                if (DataModel.BaseAsset != value)
                {
                    DataModel.BaseAsset = value;
                    OnPropertyChanged(nameof(Base));
                }
            }
        }
        public string Quote
        {
            get => DataModel.QuoteAsset;
            set
            {
                if (DataModel.QuoteAsset != value)
                {
                    DataModel.QuoteAsset = value;
                    OnPropertyChanged(nameof(Quote));
                }
            }
        }
        public BitGetMarketType Type
        {
            get => DataModel.Type;
            set
            {
                if (DataModel.Type != value)
                {
                    DataModel.Type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }
        /// <summary>
        /// Arrays are compared by reference, so a new array holding the same filters still counts
        /// as a change and notifies.
        /// </summary>
        public Filter[] Filters
        {
            get => DataModel.Filters;
            set
            {
                if (DataModel.Filters != value)
                {
                    DataModel.Filters = value;
                    OnPropertyChanged(nameof(Filters));
                }
            }
        }
        public string ConnectionName
        {
            get => _connectionName;
            set
            {
                if (_connectionName != value)
                {
                    _connectionName = value;
                    OnPropertyChanged(nameof(ConnectionName));
                }
            }
        }
        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    OnPropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        /// <summary>
        /// Compared with exact double equality, so any difference, however small, raises the event.
        /// </summary>
        public double LastPrice
        {
            get => _lastPrice;
            set
            {
                if (_lastPrice != value)
                {
                    _lastPrice = value;
                    OnPropertyChanged(nameof(LastPrice));
                }
            }
        }
        public double Vol24
        {
            get => _vol24;
            set
            {
                if (_vol24 != value)
                {
                    _vol24 = value;
                    OnPropertyChanged(nameof(Vol24));
                }
            }
        }
        public double TickSize
        {
            get => DataModel.TickSize;
            set
            {
                if (DataModel.TickSize != value)
                {
                    DataModel.TickSize = value;
                    OnPropertyChanged(nameof(TickSize));
                }
            }
        }
        public double MinLotSize
        {
            get => DataModel.MinLotSize;
            set
            {
                if (DataModel.MinLotSize != value)
                {
                    DataModel.MinLotSize = value;
                    OnPropertyChanged(nameof(MinLotSize));
                }
            }
        }
        public double Notional
        {
            get => DataModel.Notional;
            set
            {
                if (DataModel.Notional != value)
                {
                    DataModel.Notional = value;
                    OnPropertyChanged(nameof(Notional));
                }
            }
        }
        /// <summary>
        /// Assigns the field rather than the property, so building the view model raises no
        /// DataModel event.
        /// </summary>
        public BitGetInstrumentViewModel(BitGetInstrument dataModel)
        {
            _dataModel = dataModel;

            ViewInstrumentCommand = new OperationCommand(View);

            // ViewObject refers to the same raw model that the pass-through properties edit.
            this.ViewObject = this.DataModel;

            IsReadOnly = true;
        }

        /// <summary>
        /// Opens a modal InstrumentWindow bound to this view model and returns when it closes; the
        /// command argument is ignored.
        /// </summary>
        private async void View(object viewObj)
        {
            InstrumentWindow window = new InstrumentWindow(this);
            window.ShowDialog();
        }
        /// <summary>
        /// CallerMemberName fills in the calling member's name when none is given; the setters
        /// above pass nameof explicitly, which yields the same string.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
