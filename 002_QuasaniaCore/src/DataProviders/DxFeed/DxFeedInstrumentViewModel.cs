/*
 * Wraps one DxFeedInstrument for WPF binding. Nearly every property reads and writes straight
 * through to the wrapped model. Each setter changes the model and raises PropertyChanged only when
 * the new value differs from the current one. The four date properties are read-only pass-throughs
 * that never notify. IsReadOnly, ConnectionName, ViewObject and the view command live in this
 * class itself. The constructor must store the model first, because ViewObject is then pointed at
 * that same object, and the command opens a modal window that receives this view model.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Quasania.Core.Annotations;
using Quasania.Core.DataProviders.DxFeed.Models;
using Quasania.Core.Classes;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.DxFeed;

/// <summary>
///     Модель отображения инструмента
/// </summary>
[SuppressMessage("ReSharper", "CheckNamespace")]
public class DxFeedInstrumentViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// This is the only store for the instrument properties below. Their getters and setters go
    /// through it and keep no local copies, so edits made here change the very object the caller
    /// passed in, and every other holder of that object sees them.
    /// </summary>
    private DxFeedInstrument _dataModel;
    /// <summary>
    /// Starts as the same reference as the model in the constructor. Nothing here keeps it in step
    /// if DataModel is replaced later.
    /// </summary>
    private object? _viewObject;

    /// <summary>
    /// Held only in the view model, not in the model. The constructor sets it to true.
    /// </summary>
    private bool _isReadOnly;
    /// <summary>
    /// Held only here, not in the model. Nothing in this class assigns it, so it stays null until
    /// set from outside.
    /// </summary>
    private string? _connectionName;

    /// <summary>
    ///     Модель (данные) инструмента
    /// </summary>
    public DxFeedInstrument DataModel
    {
        get => _dataModel;
        // Replacing the model raises no PropertyChanged, so bound views keep the previous model's
        // values until they read the properties again. It also leaves ViewObject pointing at the
        // old model.
        set => _dataModel = value;
    }

    /// <summary>
    ///     Отображаемый объект
    /// </summary>
    public object? ViewObject
    {
        // Has no change notification, so assigning it after a view is bound does not refresh that
        // view.
        get => _viewObject;
        set => _viewObject = value;
    }

    /// <summary>
    ///     Символ
    /// </summary>
    public string? Symbol
    {
        // Throws NullReferenceException when DataModel is null, which can happen only if null was
        // passed to the constructor. The same holds for every pass-through property below.
        get => DataModel.Symbol;
        set
        {
            // Equal values return before any write or notification. Strings compare by content, so
            // setting "AAPL" over "AAPL" raises nothing, while setting null over "" writes and
            // raises.
            if (DataModel.Symbol == value) return;
            DataModel.Symbol = value;
            
            // nameof on the model property gives the same text as this property's name, here
            // "Symbol", and that is the name listeners match on. Every setter follows this
            // pattern, so renaming a property on either side means keeping both names equal.
            OnPropertyChanged(nameof(DxFeedInstrument.Symbol));
        }
    }

    /// <summary>
    ///     Тип
    /// </summary>
    public string? Type
    {
        get => DataModel.Type;
        set
        {
            if (DataModel.Type == value) return;
            DataModel.Type = value;

            OnPropertyChanged(nameof(DxFeedInstrument.Type));
        }
    }
    
    /// <summary>
    ///     Описание
    /// </summary>
    public string? Description
    {
        get => DataModel.Description;
        set
        {
            if (DataModel.Description == value) return;
            DataModel.Description = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Description));
        }
    }

    /// <summary>
    ///     Локальный символ
    /// </summary>
    public string? LocalSymbol
    {
        get => DataModel.LocalSymbol;
        set
        {
            if (DataModel.LocalSymbol == value) return;
            DataModel.LocalSymbol = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.LocalSymbol));
        }
    }

    /// <summary>
    ///     Локальное описание
    /// </summary>
    public string? LocalDescription
    {
        get => DataModel.LocalDescription;
        set
        {
            if (DataModel.LocalDescription == value) return;
            DataModel.LocalDescription = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.LocalDescription));
        }
    }

    /// <summary>
    ///     country
    /// </summary>
    public string? Country
    {
        get => DataModel.Country;
        set
        {
            if (DataModel.Country == value) return;
            DataModel.Country = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Country));
        }
    }

    /// <summary>
    ///     opol
    /// </summary>
    public string? Opol
    {
        get => DataModel.Opol;
        set
        {
            if (DataModel.Opol == value) return;
            DataModel.Opol = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Opol));
        }
    }

    /// <summary>
    ///     exchange_data
    /// </summary>
    public string? ExchangeData
    {
        get => DataModel.ExchangeData;
        set
        {
            if (DataModel.ExchangeData == value) return;
            DataModel.ExchangeData = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.ExchangeData));
        }
    }

    /// <summary>
    ///     exchanges
    /// </summary>
    public string? Exchanges
    {
        get => DataModel.Exchanges;
        set
        {
            if (DataModel.Exchanges == value) return;
            DataModel.Exchanges = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Exchanges));
        }
    }

    /// <summary>
    ///     currency
    /// </summary>
    public string? Currency
    {
        get => DataModel.Currency;
        set
        {
            if (DataModel.Currency == value) return;
            DataModel.Currency = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Currency));
        }
    }

    /// <summary>
    ///     base_currency
    /// </summary>
    public string? BaseCurrency
    {
        get => DataModel.BaseCurrency;
        set
        {
            if (DataModel.BaseCurrency == value) return;
            DataModel.BaseCurrency = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.BaseCurrency));
        }
    }

    /// <summary>
    ///     cfi
    /// </summary>
    public string? Cfi
    {
        get => DataModel.Cfi;
        set
        {
            if (DataModel.Cfi == value) return;
            DataModel.Cfi = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Cfi));
        }
    }

    /// <summary>
    ///     isin
    /// </summary>
    public string? Isin
    {
        get => DataModel.Isin;
        set
        {
            if (DataModel.Isin == value) return;
            DataModel.Isin = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Isin));
        }
    }

    /// <summary>
    ///     sedol
    /// </summary>
    public string? Sedol
    {
        get => DataModel.Sedol;
        set
        {
            if (DataModel.Sedol == value) return;
            DataModel.Sedol = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Sedol));
        }
    }
    
    /// <summary>
    ///     cusip
    /// </summary>
    public string? Cusip
    {
        get => DataModel.Cusip;
        set
        {
            if (DataModel.Cusip == value) return;
            DataModel.Cusip = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Cusip));
        }
    }

    /// <summary>
    ///     icb
    /// </summary>
    public double? Icb
    {
        get => DataModel.Icb;
        set
        {
            // Nullable doubles compare by value, and null equals null, so setting 2.0 over 2.0
            // returns early. double.NaN over NaN does not return early, because NaN never equals
            // itself, so each such assignment writes and notifies again. The same applies to every
            // double? setter here.
            if (DataModel.Icb == value) return;
            DataModel.Icb = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Icb));
        }
    }

    /// <summary>
    ///     sic
    /// </summary>
    public double? Sic
    {
        get => DataModel.Sic;
        set
        {
            if (DataModel.Sic == value) return;
            DataModel.Sic = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Sic));
        }
    }

    /// <summary>
    ///     multiplier
    /// </summary>
    public double? Multiplier
    {
        get => DataModel.Multiplier;
        set
        {
            if (DataModel.Multiplier == value) return;
            DataModel.Multiplier = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Multiplier));
        }
    }
    
    /// <summary>
    ///     product
    /// </summary>
    public string? Product
    {
        get => DataModel.Product;
        set
        {
            if (DataModel.Product == value) return;
            DataModel.Product = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Product));
        }
    }

    /// <summary>
    ///     underlying
    /// </summary>
    public string? Underlying
    {
        get => DataModel.Underlying;
        set
        {
            if (DataModel.Underlying == value) return;
            DataModel.Underlying = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Underlying));
        }
    }

    /// <summary>
    ///     spc
    /// </summary>
    public double? Spc
    {
        get => DataModel.Spc;
        set
        {
            if (DataModel.Spc == value) return;
            DataModel.Spc = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Spc));
        }
    }

    /// <summary>
    ///     additional_underlying
    /// </summary>
    public string? AdditionalUnderlying
    {
        get => DataModel.AdditionalUnderlying;
        set
        {
            if (DataModel.AdditionalUnderlying == value) return;
            DataModel.AdditionalUnderlying = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.AdditionalUnderlying));
        }
    }

    /// <summary>
    ///     mmy
    /// </summary>
    public string? Mmy
    {
        get => DataModel.Mmy;
        set
        {
            if (DataModel.Mmy == value) return;
            DataModel.Mmy = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Mmy));
        }
    }

    /// <summary>
    ///     expiration
    /// </summary>
    public DateTime? Expiration => DataModel.Expiration;

    /// <summary>
    ///     last_trade
    /// </summary>
    public DateTime? LastTrade => DataModel.LastTrade;

    /// <summary>
    ///     strike
    /// </summary>
    public double? Strike
    {
        get => DataModel.Strike;
        set
        {
            if (DataModel.Strike == value) return;
            DataModel.Strike = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.Strike));
        }
    }

    /// <summary>
    ///     expiration_style
    /// </summary>
    public string? ExpirationStyle
    {
        get => DataModel.ExpirationStyle;
        set
        {
            if (DataModel.ExpirationStyle == value) return;
            DataModel.ExpirationStyle = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.ExpirationStyle));
        }
    }

    /// <summary>
    ///     settlement_style
    /// </summary>
    public string? SettlementStyle
    {
        get => DataModel.SettlementStyle;
        set
        {
            if (DataModel.SettlementStyle == value) return;
            DataModel.SettlementStyle = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.SettlementStyle));
        }
    }

    /// <summary>
    ///     price_increments
    /// </summary>
    public string? PriceIncrements
    {
        get => DataModel.PriceIncrements;
        set
        {
            if (DataModel.PriceIncrements == value) return;
            DataModel.PriceIncrements = value;

            OnPropertyChanged(nameof(DxFeedInstrument.PriceIncrements));
        }
    }

    /// <summary>
    ///     trading_hours
    /// </summary>
    public string? TradingHours
    {
        get => DataModel.TradingHours;
        set
        {
            if (DataModel.TradingHours == value) return;
            DataModel.TradingHours = value;
            
            OnPropertyChanged(nameof(DxFeedInstrument.TradingHours));
        }
    }

    /// <summary>
    ///     first_interest_date
    /// </summary>
    public DateTime? FirstInterestDate => DataModel.FirstInterestDate;

    /// <summary>
    ///     interest_rate
    /// </summary>
    public double? InterestRate
    {
        get => DataModel.InterestRate;
        set
        {
            if (DataModel.InterestRate == value) return;
            DataModel.InterestRate = value;

            OnPropertyChanged(nameof(DxFeedInstrument.InterestRate));
        }
    }

    /// <summary>
    ///     issue_date
    /// </summary>
    public DateTime? IssueDate => DataModel.IssueDate;
    
    /// <summary>
    ///     Только чтение
    /// </summary>
    public bool IsReadOnly
    {
        get => _isReadOnly;
        set
        {
            if (_isReadOnly == value) return;
            _isReadOnly = value;
            
            OnPropertyChanged(nameof(IsReadOnly));
        }
    }

    /// <summary>
    ///     Имя соединения
    /// </summary>
    public string? ConnectionName
    {
        get => _connectionName;
        set
        {
            if (_connectionName == value) return;
            _connectionName = value;
            
            OnPropertyChanged(nameof(ConnectionName));
        }
    }

    /// <summary>
    ///     Команда просмотра инструмента
    /// </summary>
    public ICommand ViewInstrumentCommand { get; set; }
    
    /// <summary>
    /// Needs a non-null model, because every instrument getter dereferences it. The parameterless
    /// constructor supplies an empty DxFeedInstrument whose properties all start null.
    /// </summary>
    public DxFeedInstrumentViewModel(DxFeedInstrument dataModel)
    {

       // Must run before the ViewObject assignment below, which copies DataModel. Swapping the two
       // would leave ViewObject null.
       DataModel = dataModel;

        // Ties the command to View, so executing it from the UI opens the modal window for this
        // instance.
        ViewInstrumentCommand = new OperationCommand(View);
        
        ViewObject = DataModel;

        // Goes through the setter. Because _isReadOnly starts false, the value is stored and
        // OnPropertyChanged runs, but no handler can be attached yet, so the event reaches no one.
        IsReadOnly = true;
    }

    /// <summary>
    ///     Флаг инструмента
    /// </summary>
    public bool IsInstrument => true;

    /// <summary>
    ///     Конструктор
    /// </summary>
    public DxFeedInstrumentViewModel() : this(new DxFeedInstrument())
    {
        
    }

    private void View(object? parameter)
    {
        // The command parameter is ignored. ShowDialog blocks until the window closes. The window
        // gets this view model itself, so any value written through its setters lands directly in
        // DataModel.
        new InstrumentWindow(this).ShowDialog();
    }

    #region INotifyPropertyChanged implementation

    /// <summary>
    ///     Событие изменения полей объекта
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    ///     Метод вызова изменения поля объекта (шаблонный)
    /// </summary>
    /// <param name="propertyName"></param>
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // The ?. operator reads the delegate once, so a handler removed at the same moment cannot
        // cause a call on null, and with no subscribers nothing is raised. CallerMemberName fills
        // the name only when a caller omits it, and every caller here passes one explicitly.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
