using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Chart;
using Quasania.Core.Annotations;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.ViewModels.Orders;

/// <summary>
/// The view model of trade.
/// </summary>
public class TradeViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Every source property reads through to this trade on each access. Changes in the trade reach
    /// the view only when PropertyChanged is raised for that property.
    /// </summary>
    private readonly ITrade _trade;
    private string _valueFormat;

    #region Source Properties

    /// <summary>
    /// Trade instrument.
    /// </summary>
    public Instrument Instrument => _trade.Instrument;

    /// <summary>
    /// Trade strategy.
    /// </summary>
    public string Strategy => _trade.Strategy;

    /// <summary>
    /// Trade strategy ID.
    /// </summary>
    public string StrategyId => _trade.StrategyId;

    /// <summary>
    /// Trade entry bar number.
    /// </summary>
    public int EntryBar => _trade.EntryBar;

    /// <summary>
    /// Trade exit bar number.
    /// </summary>
    public int ExitBar => _trade.ExitBar;

    /// <summary>
    /// Trade market position.
    /// </summary>
    public MarketPosition MarketPosition => _trade.MarketPosition;

    /// <summary>
    /// Trade entry date-time.
    /// </summary>
    public DateTime EntryTime => _trade.EntryTime;

    /// <summary>
    /// Trade exit date-time.
    /// </summary>
    public DateTime ExitTime => _trade.ExitTime;

    /// <summary>
    /// Trade entry price.
    /// </summary>
    public double EntryPrice => _trade.EntryPrice;

    /// <summary>
    /// Trade exit price.
    /// </summary>
    public double ExitPrice => _trade.ExitPrice;

    /// <summary>
    /// Trade entry quantity.
    /// </summary>
    public double EntryQuantity => _trade.EntryQuantity;

    /// <summary>
    /// Trade exit quantity.
    /// </summary>
    public double ExitQuantity => _trade.ExitQuantity;

    /// <summary>
    /// Trade entry name.
    /// </summary>
    public string EntryName => _trade.EntryName;

    /// <summary>
    /// Trade exit name.
    /// </summary>
    public string ExitName => _trade.ExitName;
    
    /// <summary>
    /// Is trade closed.
    /// </summary>
    public bool IsClosed => _trade.IsClosed;
    
    /// <summary>
    /// Is trade processed.
    /// </summary>
    public bool IsProcessed => _trade.IsProcessed;

    /// <summary>
    /// Trade maximum adverse excursion.
    /// </summary>
    public double Mae => _trade.Mae;

    /// <summary>
    /// Trade maximum favorable excursion.
    /// </summary>
    public double Mfe => _trade.Mfe;

    /// <summary>
    /// Trade number.
    /// </summary>
    public double TradeNumber => _trade.TradeNumber;

    /// <summary>
    /// The global trade ID.
    /// </summary>
    public string GlobalTradeId => _trade.GlobalTradeId;

    /// <summary>
    /// The trade profit.
    /// </summary>
    public double Profit => _trade.Profit;

    /// <summary>
    /// The trade commission.
    /// </summary>
    public double Commission => _trade.Commission;

    /// <summary>
    /// The cumulative profit.
    /// </summary>
    public double CumProfit => _trade.CumProfit;

    /// <summary>
    /// The percentage profit of trade.
    /// </summary>
    public double TradePercent => _trade.TradePercent;

    /// <summary>
    /// The cumulative profit before this trade.
    /// </summary>
    public double CumProfitBefore => _trade.CumProfitBefore;

    /// <summary>
    /// The count of days since equity high prior to entry into this trade.
    /// </summary>
    public double CurrentDaysNoEquityHigh => _trade.CurrentDaysNoEquityHigh;

    /// <summary>
    /// The drawdown before the entry of this trade.
    /// </summary>
    public double CurrentDrawDown => _trade.CurrentDrawDown;

    /// <summary>
    /// The highest price reached while this trade was open.
    /// </summary>
    public double MaxHighPriceWhileOpen => _trade.MaxHighPriceWhileOpen;


    /// <summary>
    /// The lowest price reached while this trade was open.
    /// </summary>
    public double MinLowPriceWhileOpen => _trade.MinLowPriceWhileOpen;

    /// <summary>
    /// The period number the trade was open for.
    /// </summary>
    public int PeriodNum => _trade.PeriodNum;

    /// <summary>
    /// Returns the trade object unique guid.
    /// </summary>
    public string Guid => _trade.Guid;
    #endregion

    #region View Model Properties
    /// <summary>
    /// The value format.
    /// </summary>
    [Browsable(false)]
    public string ValueFormat
    {
        get => _valueFormat;
        // Setting this raises no PropertyChanged, so bindings to the formatted prices do not
        // refresh after a later change.
        set => _valueFormat = value;
    }

    /// <summary>
    /// The trade connection id.
    /// </summary>
    private int _connectionId;
    /// <summary>
    /// Hidden from property grids, along with ValueFormat.
    /// </summary>
    [Browsable(false)]
    public int ConnectionId
    {
        get => _connectionId;
        set => _connectionId = value;
    }

    public string FormattedEntryPrice
    {
        get
        {
            // The comparison is exact, so only a stored value of exactly zero shows the
            // placeholder. A real price of zero is shown as "****" too.
            if (EntryPrice == 0)
                return "****";
            // With a null ValueFormat, double.ToString uses the current culture's general format.
            return EntryPrice.ToString(ValueFormat);
        }
    }

    public string FormattedExitPrice
    {
        get
        {
            if (ExitPrice == 0)
                return "****";
            return ExitPrice.ToString(ValueFormat);
        }
    }  
    #endregion
    public TradeViewModel(ITrade trade)
    {
        // The trade is not null-checked; the format setup below dereferences it, so a null trade
        // fails during construction.
        _trade = trade;

        // setting of ValueFormat
        double priceStep;
        // Parsing failure is not reported: ValueFormat then stays null and the prices fall back to
        // the general "G" format. A null Instrument or null PriceIncrements throws here.
        bool isSuccess = double.TryParse(_trade.Instrument.PriceIncrements.Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out priceStep);
        if (isSuccess)
        {
            // Builds "n" followed by the count returned by GetDecimalCount, so a
            // count of 3 gives "n3" and a count of 0 gives "n0".
            ValueFormat = "n" + DoubleHelper.GetDecimalCount(priceStep);
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // The null-conditional call does nothing when there are no subscribers.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
