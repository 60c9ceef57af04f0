/*
 * Wraps a BitStampInstrument for data binding. Most properties read and write straight through to
 * the wrapped model, while ConnectionName, IsReadOnly, LastPrice and Vol24 live only in this view
 * model. Each setter compares against the current value and raises PropertyChanged, named after
 * the calling property, only when the value differs. The constructor stores the model, wires
 * ViewInstrumentCommand to open a modal InstrumentWindow bound to this instance, and marks it
 * read-only.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Chart;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.BitStamp
{
    public class BitStampInstrumentViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public OperationCommand ViewInstrumentCommand { get; set; }

        private BitStampInstrument _dataModel;
        /// <summary>
        /// Replacing the model raises PropertyChanged only for DataModel, so bindings to
        /// pass-through properties such as Symbol or TickSize are not told to refresh.
        /// </summary>
        public BitStampInstrument DataModel
        {
            get { return _dataModel; }
            set
            {
                if (_dataModel != value)
                {
                    _dataModel = value;
                    OnPropertyChanged();
                }
            }
        }

        private object _ViewObject;
        /// <summary>
        /// The setter raises no PropertyChanged, so bindings never see a new value assigned here.
        /// </summary>
        public object ViewObject
        {
            get { return _ViewObject; }
            set { _ViewObject = value; }
        }

        /// <summary>
        /// Reads and writes go straight to DataModel, so a null model makes this and every other
        /// pass-through property throw NullReferenceException, and changes land in the shared model
        /// object itself.
        /// </summary>
        public string Symbol
        {
            get { return DataModel.Symbol; }
            set
            {
                if (DataModel.Symbol != value)
                {
                    DataModel.Symbol = value;
                    OnPropertyChanged();
                }
            }
        }
        public string MarketSymbol
        {
            get { return DataModel.ExchangeMarketSymbol; }
            set
            {
                if (DataModel.ExchangeMarketSymbol != value)
                {
                    DataModel.ExchangeMarketSymbol = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Base
        {
            get { return DataModel.BaseAsset; }
            set
            {
                if (DataModel.BaseAsset != value)
                {
                    DataModel.BaseAsset = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Quote
        {
            get { return DataModel.QuoteAsset; }
            set
            {
                if (DataModel.QuoteAsset != value)
                {
                    DataModel.QuoteAsset = value;
                    OnPropertyChanged();
                }
            }
        }
        public BitStampMarketType Type
        {
            get { return DataModel.Type; }
            set
            {
                if (DataModel.Type != value)
                {
                    DataModel.Type = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Arrays compare by reference: assigning a new array with equal contents still raises the
        /// event, while editing elements of the current array raises nothing.
        /// </summary>
        public Filter[] Filters
        {
            get { return DataModel.Filters; }
            set
            {
                if (DataModel.Filters != value)
                {
                    DataModel.Filters = value;
                    OnPropertyChanged();
                }
            }
        }


        private string _ConnectionName;
        public string ConnectionName
        {
            get { return _ConnectionName; }
            set
            {
                if (_ConnectionName != value)
                {
                    _ConnectionName = value;
                    OnPropertyChanged();
                }
            }
        }

        private bool _IsReadOnly;
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set
            {
                if (_IsReadOnly != value)
                {
                    _IsReadOnly = value;
                    OnPropertyChanged();
                }
            }
        }

        private double _LastPrice;
        public double LastPrice
        {
            get { return _LastPrice; }
            set
            {
                if (_LastPrice != value)
                {
                    _LastPrice = value;
                    OnPropertyChanged();
                }
            }
        }

        private double _Vol24;
        public double Vol24
        {
            get { return _Vol24; }
            set
            {
                if (_Vol24 != value)
                {
                    _Vol24 = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Doubles compare exactly, so a value that differs only by rounding still counts as a
        /// change and raises the event.
        /// </summary>
        public double TickSize
        {
            get { return DataModel.TickSize; }
            set
            {
                if (DataModel.TickSize != value)
                {
                    DataModel.TickSize = value;
                    OnPropertyChanged();
                }
            }
        }
        public double MinLotSize
        {
            get { return DataModel.MinLotSize; }
            set
            {
                if (DataModel.MinLotSize != value)
                {
                    DataModel.MinLotSize = value;
                    OnPropertyChanged();
                }
            }
        }
        public double Notional
        {
            get { return DataModel.Notional; }
            set
            {
                if (DataModel.Notional != value)
                {
                    DataModel.Notional = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Constructor for the View Model 
        /// </summary>
        public BitStampInstrumentViewModel(BitStampInstrument dataModel)
        {
            // Assigning the field skips notification, which does no harm here because nothing can
            // have subscribed yet.
            _dataModel = dataModel;

            ViewInstrumentCommand = new OperationCommand(View);
            // ViewObject receives the same model reference, and later DataModel replacements do
            // not update it.
            ViewObject = DataModel;
            IsReadOnly = true;
        }

        /// <summary>
        /// Opens the instrument window for this instrument as a dialog.
        /// </summary>
        /// <param name="parameter">Command parameter, not used within the function - here to maintain consistency</param>
        private async void View(object parameter)
        {
            // ShowDialog blocks until the window closes, and the window receives this instance
            // rather than a copy.
            new InstrumentWindow(this).ShowDialog();
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional call does nothing; CallerMemberName fills
            // in the property name when callers omit it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
