/*
 * Wraps a KucoinInstrument for data binding, passing most properties through to the model and
 * raising PropertyChanged when they change. TickSize, MinLotSize and Notional read and write
 * different model fields depending on whether Type is Futures or Spot. LastPrice, Vol24 and
 * Multiplier live in the view model itself and are seeded once from the model in the constructor.
 * ViewInstrumentCommand opens a modal InstrumentWindow bound to the same instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Kucoin;

public class KucoinInstrumentViewModel : INotifyPropertyChanged, IInstrumentViewModel
{
    private KucoinInstrument _dataModel;
    private object _viewObject;
    private string _connectionName;
    private bool _isReadOnly;
    private double _lastPrice;
    private double _vol24;
    private double _multiplier;
    private OperationCommand _viewInstrumentCommand;

    public KucoinInstrument DataModel
    {
        get => _dataModel;
        set
        {
            // The comparison is by reference, so assigning a different but equal model object
            // still raises a change.
            if (ReferenceEquals(_dataModel, value)) return;
            _dataModel = value;
            OnPropertyChanged("DataModel");
        }
    }

    public object ViewObject
    {
        get => _viewObject;
        set => _viewObject = value;
    }

    public string Symbol
    {
        // These pass-through properties dereference DataModel directly, so they require the model
        // set in the constructor.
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
        get => DataModel.BaseCurrency;
        set
        {
            if (DataModel.BaseCurrency != value)
            {
                DataModel.BaseCurrency = value;
                OnPropertyChanged("Base");
            }
        }
    }

    public string Quote
    {
        get => DataModel.QuoteCurrency;
        set
        {
            if (DataModel.QuoteCurrency != value)
            {
                DataModel.QuoteCurrency = value;
                OnPropertyChanged("Quote");
            }
        }
    }

    public KucoinMarketType Type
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
            // The null-forgiving .Value throws InvalidOperationException when the chosen field is
            // null: futures read TickSize, and everything else reads PriceIncrement.
            return Type == KucoinMarketType.Futures ? DataModel.TickSize!.Value : DataModel.PriceIncrement!.Value;
        }
        set
        {
            if (Type == KucoinMarketType.Futures)
            {
                DataModel.TickSize = value;
            }
            else
            {
                DataModel.PriceIncrement = value;
            }

            // Unlike the other setters, this one raises the change even when the value is
            // unchanged.
            OnPropertyChanged("TickSize");
        }
    }

    public double MinLotSize
    {
        get
        {
            // A missing lot size or base increment reads as 0.
            return Type == KucoinMarketType.Futures
                ? DataModel.LotSize ?? default
                : DataModel.BaseIncrement ?? default;
        }
        set
        {
            if (Type == KucoinMarketType.Futures)
            {
                DataModel.LotSize = value;
            }
            else
            {
                DataModel.BaseIncrement = value;
            }

            OnPropertyChanged("MinLotSize");
        }
    }

    public double Notional
    {
        get
        {
            if (Type == KucoinMarketType.Futures)
            {
                // For futures, notional is multiplier times mark price; for example, 0.001 × 60000
                // gives 60. It reads 0 if either value is null.
                return DataModel.Multiplier != null && DataModel.MarkPrice != null ? DataModel.Multiplier.Value * DataModel.MarkPrice.Value : 0;
            }

            // Spot and any other non-futures type return MinFunds, or 0 when it is absent.
            return DataModel.MinFunds ?? default;
        }
        set
        {
            if (Type == KucoinMarketType.Futures)
            {
                // This inverts the getter: setting 60 with mark price 60000 stores multiplier
                // 0.001. With no mark price it divides by 1, so the multiplier equals the value.
                // Types other than Futures or Spot change nothing but still raise the change.
                double mul = value / (DataModel.MarkPrice ?? 1);
                DataModel.Multiplier = mul;
            }
            else if (Type == KucoinMarketType.Spot)
            {
                DataModel.MinFunds = value;
            }

            OnPropertyChanged("Notional");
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
        get => _isReadOnly;
        set
        {
            if (_isReadOnly != value)
            {
                _isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }
    }


    public double LastPrice
    {
        get { return _lastPrice; }
        set
        {
            if (_lastPrice != value)
            {
                _lastPrice = value;
                OnPropertyChanged("LastPrice");
            }
        }
    }

    public double Vol24
    {
        get { return _vol24; }
        set
        {
            if (_vol24 != value)
            {
                _vol24 = value;
                OnPropertyChanged("Vol24");
            }
        }
    }

    /// <summary>
    /// This is separate from DataModel.Multiplier, which is the field that Notional reads and
    /// writes.
    /// </summary>
    public double Multiplier
    {
        get { return _multiplier; }
        set
        {
            if (_multiplier != value)
            {
                _multiplier = value;
                OnPropertyChanged("Multiplier");
            }
        }
    }


    public OperationCommand ViewInstrumentCommand
    {
        get { return _viewInstrumentCommand; }
        set { _viewInstrumentCommand = value; }
    }

    public KucoinInstrumentViewModel(KucoinInstrument dataModel)
    {
        DataModel = dataModel;
        ViewInstrumentCommand = new OperationCommand(View);
        ViewObject = DataModel;
        IsReadOnly = true;

        // Seeding depends on type. Futures default a missing multiplier to 1, spot always uses 1,
        // and any other type leaves price, volume and multiplier at 0.
        if (dataModel.Type == KucoinMarketType.Futures)
        {
            Vol24 = dataModel.VolumeOf24h ?? default;
            LastPrice = dataModel.LastTradePrice ?? default;
            Multiplier = dataModel.Multiplier ?? 1;
        }
        else if (dataModel.Type == KucoinMarketType.Spot)
        {
            Vol24 = dataModel.VolumeOf24h ?? default;
            LastPrice = dataModel.LastTradePrice ?? default;
            Multiplier = 1;
        }
    }

    private async void View(object o)
    {
        // ShowDialog blocks until the window closes, and its result is discarded.
        var window = new InstrumentWindow(this);
        _ = window.ShowDialog();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // CallerMemberName fills the name only when it is omitted; the setters here pass explicit
        // strings.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
