/*
 * Loads KuCoin instruments into a picker list, filters that list for display, and turns chosen
 * entries into database Instrument records. FetchInstruments pulls every instrument from the
 * connection and wraps each in a view model, sorted by symbol. It then joins ticker data by symbol
 * to fill in last price and 24h volume for spot entries. The busy and add flags are switched
 * around the load through the UI dispatcher. FilterInstrument narrows the list by selected type
 * and symbol text, while ConvertToInstruments and ProviderInstrumentToInstrument map raw
 * instruments through the view model into Instrument rows; TypeConvertTable gives the type strings
 * for both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.Helpers;
using Quasania.Core.UI.Windows;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;

namespace Quasania.Core.DataProviders.Kucoin;

public class KucoinInstrumentManager : BaseInstrumentManager<KucoinInstrumentViewModel, KucoinInstrument>
{
    private readonly Kucoin _connection;
    private string _defaultInstrument = "BTC-USDT";
    private string _defaultType = "Spot";

    /// <summary>
    /// Serves as the symbol whitelist in ConvertToInstruments when no list is passed, and is
    /// returned by GetDefaultInstruments; List.Contains compares exactly, so entries must match
    /// KucoinInstrument.Symbol in case and spelling.
    /// </summary>
    private readonly List<string> _defaultInstruments = new List<string>
    {
        "BTC-USDT",
        "DEGEN-PERP",
        "BTC-PERP",
        "ETH-PERP",
        "ETHW-PERP",
        "SOL-PERP",
        "DOGE-PERP",
        "XRP-PERP",
        "BNB-PERP",
        "ADA-PERP",
        "LTC-PERP",
        "TRX-PERP",
        "ETH-BTC",
        "SOL-BTC",
        "SOL-ETH",
        "ADA-BTC"
    };

    public KucoinInstrumentManager(Kucoin connection) : base(connection)
    {
        _connection = connection;
        InstrumentColumnCustomization = Controllers.SystemOptions.Instance.ViewOptions["KuCoin"];
    }

    /// <summary>
    /// Type match is case-insensitive; any string other than "SPOT" or "FUTURE" falls back to
    /// Futures. A null symbolList means the default instrument list is used.
    /// </summary>
    public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
    {
        // Because Futures is the starting value, only "SPOT" changes the outcome: "spot" gives
        // Spot, while "future" or "options" both stay Futures.
        var mtype = KucoinMarketType.Futures;
        if (type.ToUpper() == "SPOT")
        {
            mtype = KucoinMarketType.Spot;
        }
        if (type.ToUpper() == Constants.FUTURE)
        {
            mtype = KucoinMarketType.Futures;
        }
        if (symbolList == null)
        {
            symbolList = _defaultInstruments;
        }
        // Each element is cast to KucoinInstrument, so any other object type in insCollection
        // throws InvalidCastException. For example, with type "Spot" and no list, only spot items
        // whose symbol appears in the defaults, such as "ETH-BTC", survive.
        var  instFilterd = insCollection.ConvertAll(a => (KucoinInstrument)a).Where(a => a.Type == mtype && symbolList.Contains(a.Symbol)).ToList();
        var noew = new List<Instrument>();
        foreach (var inst in instFilterd)
        {
            noew.Add(InstrumentToNew(new KucoinInstrumentViewModel(inst)));
        }

        // The conversion runs synchronously, so its result is wrapped in a completed task to fit
        // the async base signature.
        return Task.FromResult(noew);
    }

    private Instrument InstrumentToNew(KucoinInstrumentViewModel a)
    {
        return ProviderInstrumentToInstrument(a);
    }

    public override async Task FetchInstruments()
    {
        try
        {
            // These bound flags are set on the dispatcher thread before the network calls start,
            // so the add buttons are disabled while loading.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                IsBusy = true;
                IsAddEnable = false;
                IsAddAllEnable = false;
            });
            var provider = _connection;
            if (provider is not null)
            {
                await Application.Current.Dispatcher.InvokeAsync(() => { Message = "Load Instruments....Please wait"; });
                var insCollection = await provider.GetInstruments();
                List<KucoinInstrument> instFilterd = insCollection.ToList().ConvertAll(a => (KucoinInstrument)a).ToList();

                // Clearing first makes each fetch replace the previous results instead of
                // appending to them; MaxCount records the full count before any filtering.
                Instruments.Clear();
                MaxCount = instFilterd.Count;
                foreach (var instrument in instFilterd.OrderBy(a => a.Symbol))
                {
                    Instruments.Add(new KucoinInstrumentViewModel(instrument) { ConnectionName = _connection.Name });
                }

                // Tickers are fetched only after the list is built and are matched by exact
                // symbol; the first ticker with that symbol wins.
                var vol24All = (await provider.GetTickers()).ToList().ConvertAll(a => (InstrumentTicker)a);

                foreach (var instrumentViewModel in Instruments)
                {
                    var liin = vol24All.FirstOrDefault(a => a.Symbol == instrumentViewModel.Symbol);
                    // Only spot entries take their price and volume from the tickers. Futures keep
                    // the VolumeOf24h and LastTradePrice values copied in the view model
                    // constructor.
                    if (liin != null && instrumentViewModel.Type == KucoinMarketType.Spot)
                    {
                        instrumentViewModel.LastPrice = liin.Last;
                        instrumentViewModel.Vol24 = liin.VolValue;
                    }
                }

                // Selects the first sorted entry, or null when nothing was returned.
                await Application.Current.Dispatcher.InvokeAsync(() => SelectedInstrument = Instruments.FirstOrDefault());
                IsAddEnable = true;
                IsAddAllEnable = true;
            }
        }
        finally
        {
            // This runs even when GetInstruments or GetTickers throws, but the add flags stay
            // false in that case because they are re-enabled only on the success path.
            IsBusy = false;
        }
    }

    public override List<string> GetDefaultInstruments()
    {
        return _defaultInstruments;
    }

    public override string GetDefaultInstrument()
    {
        return _defaultInstrument;
    }

    public override string GetDefaultType()
    {
        return _defaultType;
    }

    protected override void FillTypes()
    {
        TypesItems = new ObservableCollection<string> { "Future", "Spot" };
        // Writing the field instead of SelectedType means the property setter does not run during
        // setup.
        _selectedType = "Future";
    }

    protected override bool FilterInstrument(object item)
    {
        if (item is not KucoinInstrumentViewModel instrument) return false;
        // The type string comes from TypeConvertTable and is compared case-insensitively; only
        // Futures and Spot have entries, so any other market type would throw KeyNotFoundException
        // here.
        if (TypeConvertTable[instrument.Type].ToUpper() != SelectedType.ToUpper()) return false;
        // Symbol text filtering applies only when text is typed and differs from _findHint. For
        // example, Instrument "btc" keeps "BTC-USDT" through an uppercase substring match; when
        // the text equals the hint, every instrument of the selected type passes.
        if (!string.IsNullOrEmpty(Instrument) && _findHint != null && Instrument != _findHint)
        {
            return (instrument.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper());
        }

        return true;
    }

    /// <summary>
    /// Shared by FilterInstrument, for comparison with the selected type, and by
    /// ProviderInstrumentToInstrument, for Instrument.Type.
    /// </summary>
    public static readonly Dictionary<KucoinMarketType, string> TypeConvertTable = new Dictionary<KucoinMarketType, string>()
    {
        {KucoinMarketType.Futures,Constants.FUTURE},
        {KucoinMarketType.Spot,"SPOT"},
    };
    protected override Instrument ProviderInstrumentToInstrument(KucoinInstrumentViewModel providerInstrumentVm)
    {
        var instrumentDb = new Instrument()
        {
            Symbol = providerInstrumentVm.Symbol,
            TradingHours = "",
            Description = "",
            Multiplier = providerInstrumentVm.Multiplier,
            Base = providerInstrumentVm.Base,
            Quote = providerInstrumentVm.Quote,
            PriceIncrements = providerInstrumentVm.TickSize.ToString(),
            MinLotSize = providerInstrumentVm.MinLotSize,
            Notional = providerInstrumentVm.Notional
        };

        // Types missing from TypeConvertTable fall back to the enum's description text.
        instrumentDb.Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type)
            ? TypeConvertTable[providerInstrumentVm.Type]
            : EnumHelper.Description(providerInstrumentVm.Type);

        instrumentDb.PriceIncrements = (providerInstrumentVm.TickSize).ToString();
        instrumentDb.ConnectionId = _connection.Id;
        // The raw KucoinInstrument is serialized into ProviderData, so provider-specific fields
        // not mapped above are still kept with the record.
        instrumentDb.ProviderData = Serialize(providerInstrumentVm.DataModel);
        return instrumentDb;
    }
}
