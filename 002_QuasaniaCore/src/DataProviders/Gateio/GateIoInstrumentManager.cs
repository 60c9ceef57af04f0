/*
 * Fills the instrument picker from a Gate connection, merges ticker prices and 24h volumes into
 * the rows, filters rows by type tab and search text, and turns selections into common Instrument
 * records. FetchInstruments loads instruments sorted by symbol, then matches each row to a ticker
 * by symbol and market type. FilterInstrument and ProviderInstrumentToInstrument both translate
 * market types through TypeConvertTable. ConvertToInstruments takes raw provider objects plus a
 * type string and keeps only the requested symbols, defaulting to seven USDT pairs.
 */
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Gate;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.Helpers;
using Quasania.Model.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// Loads Gate.io instruments with their latest prices and volumes, filters them for the picker
    /// UI, and converts them into the common Instrument model. Only spot and futures (shown as
    /// FUTURE, the type the common client reads) are supported.
    /// </summary>
    public class GateIoInstrumentManager : BaseInstrumentManager<GateIoInstrumentViewModel, GateIoInstrument>
    {
        private readonly Quasania.Core.DataProviders.Gate.Gate _connection;
        /// <summary>
        /// Used when ConvertToInstruments gets no symbol list and returned as is by
        /// GetDefaultInstruments, so callers share this list instance.
        /// </summary>
        private readonly List<string> _defaultInstruments =
        [
            "ETH_USDT",
            "ADA_USDT",
            "XRP_USDT",
            "SOL_USDT",
            "DOGE_USDT",
            "MATIC_USDT",
            "BNB_USDT"
        ];

        private string _defaultInstrument = "ETH_USDT";
        /// <summary>
        /// FUTURE matches the tab FillTypes selects at start.
        /// </summary>
        private string _defaultType = Constants.FUTURE;

        public GateIoInstrumentManager(Quasania.Core.DataProviders.Gate.Gate connection) : base(connection)
        {
            _connection = connection;
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions[WindowNames.GateIo_InstCustomization];
        }

        /// <summary>
        /// Fixed values fill fields Gate.io does not provide: Multiplier 1 and empty trading hours
        /// and description.
        /// </summary>
        protected override Instrument ProviderInstrumentToInstrument(GateIoInstrumentViewModel providerInstrumentVm)
        {
            var insModel = new Instrument
            {
                Symbol = providerInstrumentVm.Symbol,
                TradingHours = "",
                Description = "",
                Multiplier = 1,
                Base = providerInstrumentVm.Base,
                Quote = providerInstrumentVm.Quote,
                PriceIncrements = providerInstrumentVm.TickSize.ToString(),
                MinLotSize = providerInstrumentVm.MinLotSize,
                Notional = providerInstrumentVm.Notional
            };

            // Known market types map to SPOT or FUTURE; any other falls back to the enum's
            // description text.
            insModel.Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type) ? TypeConvertTable[providerInstrumentVm.Type] : EnumHelper.Description(providerInstrumentVm.Type);
            insModel.PriceIncrements = providerInstrumentVm.TickSize.ToString();
            // The serialized provider model travels with the instrument as ProviderData.
            insModel.ProviderData = Serialize(providerInstrumentVm.DataModel);
            insModel.ConnectionId = _connection.Id;
            return insModel;
        }

        /// <summary>
        /// Every object in insCollection must be a GateIoInstrument, or the cast throws.
        /// </summary>
        public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type,
            List<string> symbolList = null)
        {
            // Futures is the default, so only "SPOT" (in any case) selects spot; "LINEAR",
            // "FUTURE" or any other text selects futures.
            var marketType = GateIoMarketType.Futures;
            if (type.ToUpper() == "LINEAR") marketType = GateIoMarketType.Futures;

            if (type.ToUpper() == "SPOT") marketType = GateIoMarketType.Spot;

            // Null means the defaults; an empty list passed in keeps no instruments.
            symbolList ??= _defaultInstruments;

            // For example type "spot" with no symbol list keeps the spot instruments among the
            // seven default symbols, such as ETH_USDT, and drops every futures entry.
            var result = insCollection.ConvertAll(input => (GateIoInstrument)input).Where(a => a.Type == marketType && symbolList.Contains(a.Symbol))
                .ToList();

            var instruments = new List<Instrument>();
            foreach (var item in result)
            {
                instruments.Add(ProviderInstrumentToInstrument(new GateIoInstrumentViewModel(item)));
            }

            return Task.FromResult(instruments);
        }

        public override List<string> GetDefaultInstruments()
        {
            return _defaultInstruments;
        }
        public override string GetDefaultInstrument()
        {
            return _defaultInstrument;
        }

        public override string GetDefaultType() => _defaultType;



        /// <summary>
        /// Offers SPOT and FUTURE tabs and starts on FUTURE.
        /// </summary>
        protected override void FillTypes()
        {
            TypesItems = new ObservableCollection<string>
            {
               "SPOT",Constants.FUTURE
            };
            _selectedType = Constants.FUTURE;
        }

        /// <summary>
        /// The busy and add flags are set on the UI dispatcher before any network call, and IsBusy
        /// is cleared in finally on every path.
        /// </summary>
        public override async Task FetchInstruments()
        {
            await  Application.Current.Dispatcher.InvokeAsync(() =>
            {
                IsBusy = true;
                IsAddEnable = false;
                IsAddAllEnable = false;
            });
            try
            {
                var connection = _connection;
                // With no connection the method returns early; finally still clears IsBusy, but
                // both add buttons stay disabled.
                if (connection == null)
                {
                    return;
                }
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Message = "Fetching instruments list";
                });

                var dataProvider = connection as IDataProvider;
                var instruments = (await dataProvider.GetInstruments()).ToList()
                    .ConvertAll(input => (GateIoInstrument)input).ToList();

                // The list is rebuilt from scratch, so earlier rows and their prices are dropped.
                Instruments.Clear();
                MaxCount = instruments.Count;
                foreach (var item in instruments.OrderBy(a => a.Symbol))
                {
                    Instruments.Add(new GateIoInstrumentViewModel(item) { ConnectionName = _connection.Name });
                };

                var tickers = (await dataProvider.GetTickers()).ToList().ConvertAll(input => (GateIoInstrumentTicker)input);
                foreach (var item in Instruments)
                {
                    // Matching on symbol and market type lets a pair listed for both spot and
                    // futures get the ticker of its own market; rows with no ticker keep default
                    // price and volume.
                    var tickerPrice = tickers.FirstOrDefault(a => a.Symbol == item.Symbol && a.MarketType == item.Type);
                    if (tickerPrice != null)
                    {
                        item.LastPrice = tickerPrice.LastPrice;
                        item.Vol24 = tickerPrice.Volume;
                    }
                }

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    SelectedInstrument = Instruments.FirstOrDefault();
                });
                // Adding is enabled only after instruments and tickers both load; an exception
                // skips this and leaves it disabled.
                IsAddEnable = true;
                IsAddAllEnable = true;
            }
            catch (Exception ex)
            {
                // The exception text is shown as the status message rather than rethrown.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Message = ex.Message;
                });

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rows pass only when their type matches the selected SPOT or FUTURE tab. The indexer
        /// throws for a type that is not in TypeConvertTable.
        /// </summary>
        protected override bool FilterInstrument(object item)
        {
            var ins = item as GateIoInstrumentViewModel;
            if (ins == null)
            {
                return false;
            }

            if (TypeConvertTable[ins.Type].ToUpper() != SelectedType.ToUpper())
            {
                return false;
            }

            // With no search text, no find hint, or the text still equal to the hint, every row of
            // the chosen type passes.
            if (string.IsNullOrEmpty(Instrument) || _findHint == null || Instrument == _findHint)
            {
                return true;
            }

            // Case-insensitive substring match, so "eth" matches ETH_USDT; a null symbol is
            // treated as empty and does not match.
            return (ins.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper());
        }

        /// <summary>
        /// The shared map between Gate.io market types and the tab names, used for filtering and
        /// for the Instrument type.
        /// </summary>
        public static readonly Dictionary<GateIoMarketType, string> TypeConvertTable = new()
        {
            { GateIoMarketType.Spot, "SPOT" },
            {GateIoMarketType.Futures, Constants.FUTURE}
        };

    }
}
