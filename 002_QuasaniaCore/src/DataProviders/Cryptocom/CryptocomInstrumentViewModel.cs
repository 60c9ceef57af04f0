/*
 * Wraps a CryptocomInstrument so a view can bind to it and edit it. Symbol, Base, Quote, Type,
 * Filters, TickSize, MinLotSize and Notional read and write straight through to DataModel.
 * ConnectionName, IsReadOnly, LastPrice and Vol24 are kept in this object instead. Each of these
 * setters raises PropertyChanged only when the new value differs from the current one. Reading any
 * pass-through property dereferences DataModel, so it must not be null by then.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Cryptocom;

public class CryptocomInstrumentViewModel : INotifyPropertyChanged, IInstrumentViewModel
{
    private CryptocomInstrument _dataModel;
    private object _viewObject;
    private string _connectionName;
    private bool _isReadOnly;
    private double _lastPrice;
    private double _vol24;

    public CryptocomInstrument DataModel
    {
        get => _dataModel;
        set
        {
            // Replacing the model raises an event for DataModel only, so listeners bound to the
            // pass-through properties get no event of their own here.
            if (_dataModel != value)
            {
                _dataModel = value;
                OnPropertyChanged(nameof(DataModel));
            }
        }
    }

    public object ViewObject
    {
        get => _viewObject;
        // Unlike the other setters, this one raises no PropertyChanged.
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

    public CryptocomMarketType Type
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

    public Common.Models.Filter[] Filters
    {
        get => DataModel.Filters;
        set
        {
            // Arrays are compared by reference, so assigning a new array with the same contents
            // still raises the event.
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

    public double LastPrice
    {
        get => _lastPrice;
        set
        {
            // The comparison is exact. A price that moves from 100.0 to 100.0000001 raises the
            // event. Assigning NaN raises it every time, because NaN never equals itself.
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

    public CryptocomInstrumentViewModel(CryptocomInstrument dataModel)
    {
        // Writing the field directly raises no DataModel event while the object is being built.
        _dataModel = dataModel;
        ViewInstrumentCommand = new OperationCommand(View);
        // ViewObject starts out as the same instance as DataModel.
        ViewObject = DataModel;
        // The field already defaults to false, so the setter finds no change and raises nothing.
        IsReadOnly = false;
    }

    private async void View(object obj)
    {
        // Passes this instance to the window. ShowDialog returns only after the window is closed.
        new InstrumentWindow(this).ShowDialog();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public OperationCommand ViewInstrumentCommand { get; set; }

    /// <summary>
    /// Every setter passes its name explicitly, so CallerMemberName only matters for callers that
    /// omit the argument. The null-conditional call makes raising the event with no subscribers a
    /// no-op.
    /// </summary>
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new(propertyName));
    }
}
