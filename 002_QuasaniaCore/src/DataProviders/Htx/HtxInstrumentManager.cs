/*
 * Builds the Htx instrument list: it fetches instruments and tickers from the Htx connection,
 * wraps each instrument in an HtxInstrumentViewModel, and fills in price, 24h volume and futures
 * notional. The same class filters that list for the UI by market type and search text. It also
 * turns view models into generic Instrument records, either one at a time or for a batch of raw
 * instruments. FetchInstruments must have filled Instruments before FilterInstrument or the Add
 * actions have anything to work on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Htx
{
    public class HtxInstrumentManager : BaseInstrumentManager<HtxInstrumentViewModel, HtxInstrument>
    {
        /// <summary>
        /// The prefix of the saved column layout of this list; not known from the tree.
        /// </summary>
        private const string PRODUCT_NAME = "Htx";

        private readonly Htx _htx;

        
        private string _defaultInstrument = "BTCUSD";
        private string _defaultType = "ALL";

        /// <summary>
        /// Used as the symbol filter in ConvertToInstruments when no list is passed.
        /// GetDefaultInstruments returns this same list instance, so a caller that changes it also
        /// changes that filter.
        /// </summary>
        private readonly List<string> _defaultInstruments = new List<string>()
        {
            "BTCUSD","BTC_CQ",  "BTC_CW", "BTC_NQ", "BTC_NW",
            "ETHUSD","ETH_CQ",  "ETH_CW", "ETH_NQ", "ETH_NW",
            "XRPUSD","XRP_CQ","XRP_CW", "XRP_NQ", "XRP_NW",
            "LTCUSD","LTC_CQ","LTC_CW"
        };

        /// <summary>
        /// Only Spot and Future have entries. FilterInstrument indexes this table directly, so any
        /// other MarketType there throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<MarketType, string> TypeConvertTable = new Dictionary<MarketType, string>()
        {
            { MarketType.Spot, "SPOT" },
            { MarketType.Future, "FUTURE" }
        };

        public HtxInstrumentManager(Htx connection) : base(connection)
        {
            _htx = connection;
            // The layout key is the product prefix plus the list view path, for example
            // "HtxControls:InstrumentControl:InstrumentListView".
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions[PRODUCT_NAME + "Controls:InstrumentControl:InstrumentListView"];
        }

        public Instrument HtxInstrumentToInstrument(HtxInstrumentViewModel providerInstrumentVm)
        {
            return ProviderInstrumentToInstrument(providerInstrumentVm);
        }

        /// <summary>
        /// Casts each element to HtxInstrument, so any element of another type throws
        /// InvalidCastException. Only instruments of the chosen market type whose Symbol is in
        /// symbolList are kept. The work is synchronous and the result is wrapped in a completed
        /// Task.
        /// </summary>
        public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
        {
            // "ALL" and any unrecognised type select Future; only "SPOT", in any letter case,
            // selects Spot.
            MarketType matketType = MarketType.Future;
            if (type.ToUpper() == "ALL") matketType = MarketType.Future;
            if (type.ToUpper() == "SPOT") matketType = MarketType.Spot;

            symbolList ??= _defaultInstruments;

            var deribitInsList = insCollection.ConvertAll(a => (HtxInstrument)a)
                .Where(a => a.Type == matketType && symbolList.Contains(a.Symbol))
                .ToList();

            var insList = new List<Instrument>();
            foreach (var htxInstrument in deribitInsList)
            {
                insList.Add(HtxInstrumentToInstrument(new HtxInstrumentViewModel(htxInstrument)));
            }

            return Task.FromResult(insList);
        }

        public override async Task FetchInstruments()
        {
            // Busy and Add flags are set on the UI dispatcher before any network call, so the
            // controls lock while loading runs.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                IsBusy = true;
                IsAddEnable = false;
                IsAddAllEnable = false;
            });

            try
            {
                var connection = _htx;
                if (connection != null)
                {
                    await Application.Current.Dispatcher.InvokeAsync(() => Message = "Loading");

                    var l = (await connection.GetInstruments()).ToList()
                        .ConvertAll(a => (HtxInstrument)a) //Cast to HtxInstrument
                        .ToList();

                    // The previous list is cleared only after GetInstruments returns. If that call
                    // throws, the old entries stay in place, and the finally block still clears
                    // IsBusy.
                    Instruments.Clear();
                    MaxCount = l.Count;

                    foreach (var info in l.OrderBy(a => a.Symbol))
                    {
                        Instruments.Add(new HtxInstrumentViewModel(info)
                        {
                            ConnectionName = _htx.Name,
                        });
                    }

                    var tickerResults = (await connection.GetTickers()).ToList();
                    // Spot tickers are keyed by Symbol and futures tickers by ContractCode, and
                    // both are matched below against the view model's Symbol. ToDictionary throws
                    // ArgumentException on a duplicate key, which ends the fetch with the Add
                    // flags still false.
                    var tickers = tickerResults.OfType<HtxSpotTickerInfo>().ToDictionary(t => t.Symbol, t => t);
                    var futTickers = tickerResults.OfType<HtxFuturesTickerInfo>().ToDictionary(t => t.ContractCode, t => t);

                    foreach (var y in Instruments)
                    {
                        if (y.Type == MarketType.Spot)
                        {
                            if (tickers.TryGetValue(y.Symbol, out var info))
                            {
                                y.LastPrice = info.Close;
                                y.Vol24 = info.Volume24h;
                            }
                        }
                        else
                        {
                            if (futTickers.TryGetValue(y.Symbol, out var futInfo))
                            {
                                y.LastPrice = futInfo.LastPrice;
                                y.Vol24 = futInfo.Vol24;
                                // Futures notional is the contract size times the last price; for
                                // example, a ContractSize of 100 with LastPrice 0.5 gives 50.
                                y.Notional = (double)y.DataModel.ContractSize * y.LastPrice;
                            }
                        }
                    }

                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        SelectedInstrument = Instruments.FirstOrDefault();
                    });

                    // These are reached only on a complete fetch. When there is no connection or
                    // an error occurs, Add and Add All stay disabled.
                    IsAddEnable = true;
                    IsAddAllEnable = true;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        #region IInstrumentManager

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

        #endregion
        
        protected override void FillTypes()
        {
            TypesItems = new ObservableCollection<string>() { "Spot", "Future" };
            // Writes the backing field rather than the SelectedType property, so the filter starts
            // on Spot.
            _selectedType = "Spot";
        }

        /// <summary>
        /// An item passes when it is an HtxInstrumentViewModel whose mapped type name ("SPOT" or
        /// "FUTURE") matches SelectedType, ignoring case. Beyond that, the search text must be
        /// empty, _findHint must be null, the search text must equal _findHint, or the text must be
        /// a case-insensitive substring of the symbol. For example, "eth" matches "ETH_CQ".
        /// </summary>
        protected override bool FilterInstrument(object item)
        {
            HtxInstrumentViewModel sym = item as HtxInstrumentViewModel;
            if (sym == null)
            {
                return false;
            }
            if ((TypeConvertTable[sym.Type]).ToUpper() != SelectedType.ToUpper())
            {
                return false;
            }
            if (string.IsNullOrEmpty(Instrument) || _findHint == null || Instrument == _findHint)
            {
                return true;
            }

            return ((sym.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper()));
        }

        protected override Instrument ProviderInstrumentToInstrument(HtxInstrumentViewModel providerInstrumentVm)
        {
            // Base and Quote are upper-cased here and throw NullReferenceException if the view
            // model returns null for either.
            Instrument result = new Instrument
            {
                Symbol = providerInstrumentVm.Symbol,
                TradingHours = "",
                Description = "",
                
                Multiplier = 1d,
                Base = providerInstrumentVm.Base.ToUpper(),
                Quote = providerInstrumentVm.Quote.ToUpper(),
                PriceIncrements = providerInstrumentVm.TickSize.ToString(),

                MinLotSize = providerInstrumentVm.MinLotSize,
                Notional = providerInstrumentVm.Notional,
            };

            // Types that are not in the table fall back to the enum's Description() text.
            result.Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type)
                ? TypeConvertTable[providerInstrumentVm.Type]
                : providerInstrumentVm.Type.Description();

            // This overwrites the culture-dependent string set above, so the tick size always uses
            // "." as the decimal separator.
            result.PriceIncrements = providerInstrumentVm.TickSize.ToString(CultureInfo.InvariantCulture);
            result.ConnectionId = _htx.Id;
            // The raw HtxInstrument is serialized into ProviderData, so the Htx-specific fields
            // travel with the generic record.
            result.ProviderData = Serialize(providerInstrumentVm.DataModel);
            return result;
        }
    }
}
