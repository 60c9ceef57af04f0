/*
 * Keeps the list of exchange instruments shown for one connection and turns chosen entries into
 * the app's Instrument records. FetchInstruments loads instruments and tickers from the connection
 * and fills Instruments with view models sorted by symbol. It then copies last price and 24-hour
 * volume onto those view models, setting busy and status values through the WPF dispatcher.
 * ConvertToInstruments takes raw provider objects, keeps those of one market type whose symbol is
 * in a list, and maps each through ProviderInstrumentToInstrument. TypeConvertTable links the
 * market-type enum to the type strings used by FillTypes, FilterInstrument and Instrument.Type.
 */
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Helpers;
using System.Collections.ObjectModel;
using Quasania.Core.DataProviders.Cryptocom.Models;

namespace Quasania.Core.DataProviders.Cryptocom;

public class CryptocomInstrumentManager: BaseInstrumentManager<CryptocomInstrumentViewModel, CryptocomInstrument>
{
    private readonly Cryptocom _connection;
    private string _symbol = "BTC_USDT";
    private string _type = Constants.FUTURE;

    /// <summary>
    /// Serves as both the list GetDefaultInstruments returns and the symbol filter
    /// ConvertToInstruments falls back to. Both use this same instance, so a caller that edits the
    /// returned list changes the filter too.
    /// </summary>
    private readonly List<string> _defaultSymbols = new List<string>
    {
        "BTC_USDT",
        "INSTRUMENT_2",
        "INSTRUMENT_3",
        "INSTRUMENT_4",
        "INSTRUMENT_5",
        "INSTRUMENT_6",
        "INSTRUMENT_7",
        "INSTRUMENT_8",
        "INSTRUMENT_9",
        "INSTRUMENT_10"
    };

    public CryptocomInstrumentManager(Cryptocom connection) : base(connection)
    {
        _connection = connection;
        InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions["Cryptocom"];
    }

    /// <summary>
    /// Type is taken from TypeConvertTable when the market type is listed there, and otherwise from
    /// the enum's Description(). The raw data model is serialized into ProviderData so the
    /// provider-specific fields travel with the record.
    /// </summary>
    protected override Instrument ProviderInstrumentToInstrument(CryptocomInstrumentViewModel providerInstrumentVm)
    {
        return new Instrument
        {
            Symbol = providerInstrumentVm.Symbol,
            TradingHours = "",
            Description = "",
            Multiplier = 1,
            Base = providerInstrumentVm.Base,
            Quote = providerInstrumentVm.Quote,
            PriceIncrements = providerInstrumentVm.TickSize.ToString(),
            MinLotSize = providerInstrumentVm.MinLotSize,
            Notional = providerInstrumentVm.Notional,
            Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type)? TypeConvertTable[providerInstrumentVm.Type] : providerInstrumentVm.Type.Description(),
            ConnectionId = _connection.Id,
           ProviderData = Serialize(providerInstrumentVm.DataModel),
        };
    }

    /// <summary>
    /// Matching on type ignores case. Any value other than "SPOT" or FUTURE (the derivatives)
    /// falls back to Spot.
    /// </summary>
    public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
    {
        CryptocomMarketType mType = CryptocomMarketType.Spot;
        // A null type throws here, because ToUpper is called on it.
        if (type.ToUpper() == "SPOT")
        {
            mType = CryptocomMarketType.Spot;
        }

        if (type.ToUpper() == Constants.FUTURE)
        {
            mType = CryptocomMarketType.Derivatives;
        }

        if (symbolList == null)
        {
            symbolList=_defaultSymbols;
        }


        // Each element must be a CryptocomInstrument, or the cast throws. Symbol matching is exact
        // and case-sensitive. For example, type "future" with no list keeps only derivatives whose
        // symbol is one of the ten defaults, such as BTC_USDT.
        var instruments =
            insCollection.ConvertAll(a => (CryptocomInstrument) a).Where(a=>a.Type==mType && symbolList.Contains(a.Symbol)).ToList();

        var response = new List<Instrument>();
        foreach (var instrument in instruments)
        {
            response.Add(ConvertToInstrument(new CryptocomInstrumentViewModel(instrument)));
        }
        return Task.FromResult(response);
    }

    private Instrument ConvertToInstrument(CryptocomInstrumentViewModel a)
    {
        return ProviderInstrumentToInstrument(a);
    }

    public override List<string> GetDefaultInstruments()
    {
        return _defaultSymbols;
    }

    public override string GetDefaultInstrument()
    {
        return _symbol;
    }


    public override string GetDefaultType()
    {
        return _type;
    }

    /// <summary>
    /// Only FUTURE (the derivatives) is offered, and it is set through the field so that the
    /// property setter does not run.
    /// </summary>
    protected override void FillTypes()
    {
        TypesItems = new ObservableCollection<string>()
        {
            Constants.FUTURE,
        };
         _selectedType = Constants.FUTURE;
    }


    public override async Task FetchInstruments()
    {
        try
        {
            // These properties are set on the dispatcher so that UI bindings see them on the UI
            // thread.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                IsBusy = true;
                IsAddEnable = false;
                IsAddAllEnable = false;
            });

            IDataProvider instrumentProvider = _connection;
            if (instrumentProvider != null)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Message = "Loading instruments from crypto.com";
                });

                // Each provider object is cast to CryptocomInstrument, so a different element type
                // throws.
                var instruments = (await instrumentProvider.GetInstruments()).ToList().ConvertAll(a => (CryptocomInstrument)a)
                    .ToList();

                Instruments.Clear();
                // MaxCount is the number loaded, before any filtering in the view.
                MaxCount = instruments.Count;
                foreach (var item in instruments.OrderBy(a => a.Symbol))
                {
                    Instruments.Add(new CryptocomInstrumentViewModel(item) { ConnectionName = _connection.Name });
                }

                // Tickers are matched to instruments by exact symbol. An instrument with no ticker
                // keeps its default price and volume.
                var tickers = (await instrumentProvider.GetTickers()).ToList().ConvertAll(a =>(InstrumentTicker)a).ToList();

                foreach (var instrument in Instruments)
                {
                    var ticker = tickers.FirstOrDefault(a => a.Symbol == instrument.Symbol);
                    if (ticker != null)
                    {
                        instrument.LastPrice = ticker.LastPrice;
                        instrument.Vol24 = ticker.Volume;
                    }
                }


                // With an empty list this selects null.
                await Application.Current.Dispatcher
                    .InvokeAsync(() => SelectedInstrument = Instruments.FirstOrDefault());
                // The add buttons are re-enabled only after a full successful load. An exception
                // leaves them off.
                IsAddEnable = true;
                IsAddAllEnable = true;
            }
        }
        finally
        {
            // IsBusy is cleared even when loading throws, but the exception still propagates to
            // the caller.
            IsBusy = false;
        }

    }

    protected override bool FilterInstrument(object item)
    {
        var ins = item as CryptocomInstrumentViewModel;

        if (ins == null)
            return false;
        // The indexer throws for a market type missing from TypeConvertTable. Type comparison
        // ignores case.
        if (TypeConvertTable[ins.Type].ToUpper() != SelectedType.ToUpper())
            return false;
        // An item passes when there is no search text, when there is no hint, or when the text
        // still equals the hint.
        if (string.IsNullOrEmpty(Instrument) || _findHint == null || Instrument == _findHint)
            return true;
        // Otherwise the symbol must contain the search text, ignoring case; a null symbol is
        // treated as empty.
        if ((ins.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper()))
            return true;
        return false;
    }

    public static readonly Dictionary<CryptocomMarketType, string> TypeConvertTable = new Dictionary<CryptocomMarketType, string>
    {
        {CryptocomMarketType.Derivatives, Constants.FUTURE},
        {CryptocomMarketType.Spot, "SPOT"}
    };
}
