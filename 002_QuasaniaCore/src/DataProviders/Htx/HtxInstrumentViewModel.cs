/*
 * Wraps one HtxInstrument for the instrument list and raises PropertyChanged when a value changes.
 * Symbol and Type read and write through to the wrapped model. Base, Quote, TickSize and
 * MinLotSize are read-only and take different model fields for futures than for spot. LastPrice,
 * Vol24 and Notional live only in this object and are filled by HtxInstrumentManager after it
 * loads tickers.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Htx
{
    public class HtxInstrumentViewModel : INotifyPropertyChanged, IInstrumentViewModel
    {
        /// <summary>
        /// Every pass-through and derived property dereferences this field, so it must be non-null
        /// before any of them is read.
        /// </summary>
        private HtxInstrument _dataModel;
        private object _viewObject;
        private double _notional;
        private string _connectionName;
        private bool _isReadOnly;
        private double _lastPrice;
        private double _vol24;
        
        private OperationCommand _instrumentCommand;

        // Data model
        public HtxInstrument DataModel
        {
            get => _dataModel;
            set
            {
                if (_dataModel != value)
                {
                    _dataModel = value;
                    OnPropertyChanged("DataModel");
                }
            }
        }
        
        public object ViewObject
        {
            get => _viewObject;
            set => _viewObject = value;
        }
        public string Symbol
        {
            get => DataModel.Symbol;
            set
            {
                if (DataModel.Symbol != value)
                {
                    DataModel.Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }
        public string Base
        {
            get
            {
                // Spot and every other non-future type take Bc and Qc, while futures take
                // ExchangeSymbol and TradePartition.
                if (DataModel.Type != MarketType.Future)
                {
                    return DataModel.Bc;
                }
                return DataModel.ExchangeSymbol;
            }
        }
        public string Quote
        {
            get
            {
                if (DataModel.Type != MarketType.Future)
                {
                    return DataModel.Qc;
                }
                return DataModel.TradePartition;
            }
        }



        public MarketType Type
        {
            get => DataModel.Type;
            set
            {
                if (DataModel.Type != value)
                {
                    DataModel.Type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public double TickSize
        {
            get
            {
                if (DataModel.Type != MarketType.Future)
                {
                    // Tpp is a count of decimal places, so Tpp 2 gives a tick of 10^-2 = 0.01. A
                    // null or zero Tpp falls through to 0.
                    if (DataModel.Tpp is > 0)
                    {
                        return Math.Pow(10, -DataModel.Tpp.Value);
                    }
                }
                else
                {
                    // For futures, PriceTick is used as is, after conversion to double.
                    return (double)DataModel.PriceTick;
                }

                return default;
            }
        }

        public double MinLotSize
        {
            get
            {
                if (DataModel.Type != MarketType.Future)
                {
                    // Tap follows the same rule as Tpp: Tap 4 gives a minimum lot of 0.0001, and a
                    // null or zero value gives 0. For futures, the contract size is used as the
                    // minimum lot instead.
                    if (DataModel.Tap is > 0)
                    {
                        return Math.Pow(10, -DataModel.Tap.Value);
                    }
                }
                else
                {
                    return (double)DataModel.ContractSize;
                }

                return default;
            }
        }

        
        public double Notional
        {
            // A positive value set by the manager from the ticker wins. Otherwise, including after
            // setting 0 or a negative number, the getter falls back to the model's Minov.
            get => _notional > 0 ? _notional : DataModel.Minov;
            set
            {
                if (_notional != value)
                {
                    _notional = value;
                    OnPropertyChanged("Notional");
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
                    OnPropertyChanged("ConnectionName");
                }
            }
        }
        
        public bool IsReadOnly
        {
            get => this._isReadOnly;
            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.OnPropertyChanged("IsReadOnly");
                }
            }
        }

        
        public double LastPrice
        {
            get => _lastPrice;
            set
            {
                if (_lastPrice != value)
                {
                    _lastPrice = value;
                    OnPropertyChanged("LastPrice");
                }
            }
        }

        // 24H Volume
        public double Vol24
        {
            get => _vol24;
            set
            {
                if (_vol24 != value)
                {
                    _vol24 = value;
                    OnPropertyChanged("Vol24");
                }
            }
        }

        public OperationCommand ViewInstrumentCommand
        {
            get => this._instrumentCommand;
            set => this._instrumentCommand = value;
        }

        /// <summary>
        /// DataModel is assigned first because ViewObject and the other property getters depend on
        /// it. The view model starts read-only, and ViewObject points at the same HtxInstrument.
        /// </summary>
        public HtxInstrumentViewModel(HtxInstrument dataModel)
        {
            DataModel = dataModel;
            ViewInstrumentCommand = new OperationCommand(View);
            ViewObject = DataModel;
            IsReadOnly = true;
        }

        /// <summary>
        /// Opens a modal InstrumentWindow bound to this view model and blocks until that window
        /// closes.
        /// </summary>
        private void View(object a)
        {
            bool? result = new InstrumentWindow(this).ShowDialog();
        }



        // OnPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The setters pass explicit names that match the property names. A call with no
            // argument gets the calling member's name through CallerMemberName.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
