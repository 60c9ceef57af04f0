/*
 * Wraps a GateIoInstrument for data binding: Symbol, Base, Quote, Type, Filters, TickSize,
 * MinLotSize and Notional read and write straight through to the wrapped model, while
 * ConnectionName, IsReadOnly, LastPrice and Vol24 are kept only in this wrapper. The notifying
 * setters compare with the current value first and raise PropertyChanged only on a change, so a
 * repeated assignment does not refresh bindings. The delegating properties dereference DataModel,
 * so the model passed in must not be null when they are used. ViewInstrumentCommand opens a modal
 * InstrumentWindow on this wrapper.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// DataModel for Instrument that wraps Instrument object.
    /// </summary>
    public class GateIoInstrumentViewModel : INotifyPropertyChanged, IInstrumentViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private OperationCommand viewInstrumentCommand;
        private GateIoInstrument dataModelValue;
        private object viewObject;
        private string connectionName;
        private bool isReadOnly;
        private double lastPrice;
        private double vol24;

        /// <summary>
        /// Built in the constructor around View; the setter raises no notification, so replacing
        /// the command later does not update controls already bound to it.
        /// </summary>
        public OperationCommand ViewInstrumentCommand
        {
            get { return this.viewInstrumentCommand; }
            set { this.viewInstrumentCommand = value; }
        }

        /// <summary>
        /// Replacing the model raises a change only for DataModel. Symbol, TickSize and the other
        /// delegating properties start returning the new model's values without their own
        /// notifications, and ViewObject keeps pointing at the old model.
        /// </summary>
        public GateIoInstrument DataModel
        {
            get { return this.dataModelValue; }
            set
            {
                if (this.dataModelValue != value)
                {
                    this.dataModelValue = value;
                    this.OnPropertyChanged(nameof(this.DataModel));
                }
            }
        }

        public object ViewObject
        {
            get { return this.viewObject; }
            set { this.viewObject = value; }
        }

        #region Delegate properties to local Instrument object

        /// <summary>
        /// String != compares by value, so assigning an equal string, even a different instance,
        /// raises nothing.
        /// </summary>
        public string Symbol
        {
            get { return this.DataModel.Symbol; }
            set
            {
                if (this.DataModel.Symbol != value)
                {
                    this.DataModel.Symbol = value;
                    this.OnPropertyChanged(nameof(this.Symbol));
                }
            }
        }

        /// <summary>
        /// Stored in the model's BaseAsset but announced under the name Base, which is the name
        /// bindings must use; Quote maps to QuoteAsset the same way.
        /// </summary>
        public string Base
        {
            get { return this.DataModel.BaseAsset; }
            set
            {
                if (this.DataModel.BaseAsset != value)
                {
                    this.DataModel.BaseAsset = value;
                    this.OnPropertyChanged(nameof(this.Base));
                }
            }
        }

        public string Quote
        {
            get { return this.DataModel.QuoteAsset; }
            set
            {
                if (this.DataModel.QuoteAsset != value)
                {
                    this.DataModel.QuoteAsset = value;
                    this.OnPropertyChanged(nameof(this.Quote));
                }
            }
        }

        public GateIoMarketType Type
        {
            get { return this.DataModel.Type; }
            set
            {
                if (this.DataModel.Type != value)
                {
                    this.DataModel.Type = value;
                    this.OnPropertyChanged(nameof(this.Type));
                }
            }
        }

        /// <summary>
        /// Arrays compare by reference: assigning a new array with the same contents always raises
        /// a change, while editing elements of the current array raises nothing.
        /// </summary>
        public Filter[] Filters
        {
            get { return this.DataModel.Filters; }
            set
            {
                if (this.DataModel.Filters != value)
                {
                    this.DataModel.Filters = value;
                    this.OnPropertyChanged(nameof(this.Filters));
                }
            }
        }

        #endregion

        #region Local properties

        public string ConnectionName
        {
            get { return this.connectionName; }
            set
            {
                if (this.connectionName != value)
                {
                    this.connectionName = value;
                    this.OnPropertyChanged(nameof(this.ConnectionName));
                }
            }
        }

        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {
                if (this.isReadOnly != value)
                {
                    this.isReadOnly = value;
                    this.OnPropertyChanged(nameof(this.IsReadOnly));
                }
            }
        }

        /// <summary>
        /// Held only in this wrapper, not in the model. Doubles compare exactly, so a change from
        /// 100.0 to 100.00000001 still raises; NaN never equals itself, so assigning NaN raises
        /// every time, even when the value is already NaN. Vol24 behaves the same way.
        /// </summary>
        public double LastPrice
        {
            get { return this.lastPrice; }
            set
            {
                if (this.lastPrice != value)
                {
                    this.lastPrice = value;
                    this.OnPropertyChanged(nameof(this.LastPrice));
                }
            }
        }

        public double Vol24
        {
            get { return this.vol24; }
            set
            {
                if (this.vol24 != value)
                {
                    this.vol24 = value;
                    this.OnPropertyChanged(nameof(this.Vol24));
                }
            }
        }

        /// <summary>
        /// Despite its place among the local properties, TickSize, like MinLotSize and Notional,
        /// reads and writes the wrapped model rather than a field of this wrapper.
        /// </summary>
        public double TickSize
        {
            get { return this.DataModel.TickSize; }
            set
            {
                if (this.DataModel.TickSize != value)
                {
                    this.DataModel.TickSize = value;
                    this.OnPropertyChanged(nameof(this.TickSize));
                }
            }
        }

        public double MinLotSize
        {
            get { return this.DataModel.MinLotSize; }
            set
            {
                if (this.DataModel.MinLotSize != value)
                {
                    this.DataModel.MinLotSize = value;
                    this.OnPropertyChanged(nameof(this.MinLotSize));
                }
            }
        }

        public double Notional
        {
            get { return this.DataModel.Notional; }
            set
            {
                if (this.DataModel.Notional != value)
                {
                    this.DataModel.Notional = value;
                    this.OnPropertyChanged(nameof(this.Notional));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create an Instrument view model wrapper for an instrument data model.
        /// </summary>
        /// <param name="dataModel">Instrument data model.</param>
        public GateIoInstrumentViewModel(GateIoInstrument dataModel)
        {
            // Assigns the field rather than going through the DataModel setter, so construction
            // raises no change for DataModel; the later IsReadOnly = false also raises nothing,
            // since the field already defaults to false.
            this.dataModelValue = dataModel;
            this.ViewInstrumentCommand = new OperationCommand(this.View);
            this.ViewObject = this.DataModel;
            this.IsReadOnly = false;
        }

        /// <summary>
        /// Opens an InstrumentWindow on this wrapper and blocks in ShowDialog until the window
        /// closes. It contains no await, so despite async void it runs synchronously on the
        /// caller's thread; the command parameter is ignored.
        /// </summary>
        private async void View(object parameter)
        {
            var showInstrumentDialog = new InstrumentWindow(this);
            showInstrumentDialog.ShowDialog();
        }

        /// <summary>
        /// Called when a property is changed to pass on the event for notifying anything that is bound to the property.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising when there are no subscribers. Setters pass
            // nameof explicitly; a call with no argument gets the caller's name from
            // CallerMemberName.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
