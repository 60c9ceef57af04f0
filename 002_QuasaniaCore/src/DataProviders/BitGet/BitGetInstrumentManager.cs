/*
 * Converts BitGet exchange instruments into the application's Instrument records and fills the
 * instrument picker list. FetchInstruments pulls every instrument from the connection and wraps
 * each one in a BitGetInstrumentViewModel, sorted by symbol. It then copies last price and 24h
 * volume from the tickers. FilterInstrument narrows that list by type and symbol text.
 * ConvertToInstruments keeps the raw objects that match one market-type flag set and a symbol
 * list, and maps each through ProviderInstrumentToInstrument, with TypeConvertTable linking flags
 * to type labels in both conversion and filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet
{
    using System.Collections.ObjectModel;
    using Helpers;

    public class BitGetInstrumentManager : BaseInstrumentManager<BitGetInstrumentViewModel, BitGetInstrument>
    {
        /// <summary>
        /// The same connection is also handed to the base class; its Id and Name are stamped on
        /// results, and FetchInstruments queries it as the data provider.
        /// </summary>
        private readonly BitGet _connection;
        private string _defaultInstrument = BitGetConst.BTCUSDT;
        private string _defaultType = BitGetConst.FUTURE;

        // список по умолчанию
        private readonly List<string> _defaultInstruments = new List<string> {
            BitGetConst.BTCUSDT, BitGetConst.ETHUSDT, BitGetConst.ADAUSDT, BitGetConst.BNBUSDT,
            BitGetConst.LTCUSDT, BitGetConst.SOLUSDT, BitGetConst.SHIBUSDT,
        };

        /// <summary>
        /// Maps market-type flag combinations to type labels: maxMargin alone is FUTURE, maxMargin
        /// plus usdtMargined is SPOT. FilterInstrument uses this table too.
        /// </summary>
        public static readonly Dictionary<BitGetMarketType, string> TypeConvertTable = new Dictionary<BitGetMarketType, string>
        {
            { BitGetMarketType.maxMargin, BitGetConst.FUTURE },
            { BitGetMarketType.maxMargin | BitGetMarketType.usdtMargined, "SPOT" }
        };

        public BitGetInstrumentManager(BitGet connection) : base(connection)
        {
            _connection = connection;
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions[ViewConstants.BitGet];
        }

        /// <summary>
        /// Symbol, assets, tick size, lot size and notional are copied from the view model, while
        /// trading hours and description stay empty and Multiplier is fixed at 1.
        /// </summary>
        protected override Instrument ProviderInstrumentToInstrument(BitGetInstrumentViewModel providerInstrumentVm)
        {
            var instrument = new Instrument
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

            // Flag sets listed in TypeConvertTable get their label, so maxMargin alone gives
            // FUTURE; any other combination falls back to the flag value's Description().
            instrument.Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type) ? TypeConvertTable[providerInstrumentVm.Type] : providerInstrumentVm.Type.Description();
            // Overwrites the value set above with an invariant-culture string, so a tick of 0.01
            // is stored as "0.01" even where the current culture writes "0,01".
            instrument.PriceIncrements = providerInstrumentVm.TickSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
            instrument.ConnectionId = _connection.Id;
            // The raw BitGetInstrument, not the view model, is serialized into ProviderData.
            instrument.ProviderData = Serialize(providerInstrumentVm.DataModel);
            return instrument;
        }

        public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
        {
            // Any type other than FUTURE, compared case-insensitively, selects the spot flags. The
            // type argument must not be null.
            var marketType = BitGetMarketType.maxMargin | BitGetMarketType.usdtMargined;
            if (type.ToUpper() == "SPOT")
            {
                // This branch assigns the same flags as the default, so only the FUTURE comparison
                // below changes the result.
                marketType = BitGetMarketType.maxMargin | BitGetMarketType.usdtMargined;
            }
            if (type.ToUpper() == BitGetConst.FUTURE)
            {
                marketType = BitGetMarketType.maxMargin;
            }
            // A null list means the seven default symbols; an empty list lets nothing through.
            if (symbolList == null)
            {
                symbolList = _defaultInstruments;
            }
            // Every item must be a BitGetInstrument or the cast throws. Type must equal the flags
            // exactly, so FUTURE and SPOT entries of the same symbol never mix.
            var listInstruments = insCollection.ConvertAll(a => (BitGetInstrument)a)
                .Where(x => x.Type == marketType && symbolList.Contains(x.Symbol))
                .ToList();
            var list = new List<Instrument>();
            foreach (var bitGetInstrument in listInstruments)
            {
                list.Add(
                    ProviderInstrumentToInstrument(
                        new BitGetInstrumentViewModel(bitGetInstrument)
                        ));
            }

            // Nothing here awaits, so the list is returned as an already completed task.
            return Task.FromResult(list);
        }

        public override List<string> GetDefaultInstruments()
        {
            // Returns the field itself, so a caller that edits this list also changes the symbols
            // ConvertToInstruments uses when no list is passed.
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
            TypesItems = new ObservableCollection<string> { BitGetConst.ALL, BitGetConst.SPOT, BitGetConst.FUTURE };
            // The backing field is set directly, making FUTURE the starting filter, the same as
            // _defaultType.
            _selectedType = BitGetConst.FUTURE;
        }

        public override async Task FetchInstruments()
        {
            try
            {
                // IsBusy and Message are set through the UI dispatcher, so this method can run off
                // the UI thread while bound controls still update.
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => IsBusy = true);
                IDataProvider provider = _connection;

                // With no connection, the method only toggles IsBusy and leaves the list
                // untouched.
                if (provider != null)
                {
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => Message = "Fetching Instruments From Exchange..");

                    // A failed fetch or cast goes to the catch below and becomes the Message text.
                    var instruments = (await provider.GetInstruments()).ToList().ConvertAll(a => (BitGetInstrument)a).ToList();

                    // The list is cleared only after the fetch succeeds, so a failed request keeps
                    // the previous entries.
                    Instruments.Clear();

                    MaxCount = instruments.Count;

                    foreach (var instrument in instruments.OrderBy(a => a.Symbol))
                    {
                        Instruments.Add(new BitGetInstrumentViewModel(instrument) { ConnectionName = _connection.Name });
                    }

                    // If fetching tickers fails, the instruments stay listed without prices, and
                    // selection and the Add flags are skipped.
                    var tickers = (await provider.GetTickers()).ToList().ConvertAll(a => (BitGetInstrumentTicker)a).ToList();

                    foreach (var item in Instruments)
                    {
                        // Matching on both symbol and market type gives spot and future entries of
                        // one symbol their own figures; rows with no match keep price and volume
                        // at zero.
                        BitGetInstrumentTicker ticker = tickers.FirstOrDefault(a => a.Symbol == item.Symbol && a.MarketType == item.Type);
                        if (ticker != null)
                        {
                            item.LastPrice = ticker.LastPrice;
                            item.Vol24 = ticker.Volume;
                        }
                    }

                    // The first row in symbol order becomes selected, or null when the exchange
                    // returned nothing.
                    await Application.Current.Dispatcher.InvokeAsync(() => SelectedInstrument = Instruments.FirstOrDefault());

                    IsAddEnable = IsAddAllEnable = true;
                }
            }

            catch (Exception ex)
            {
                await Application.Current.Dispatcher.InvokeAsync(() => Message = ex.Message);
            }
            finally
            {
                // Reached on every path, including errors and a null connection.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rows that are not BitGetInstrumentViewModel are hidden; the type filter and then the
        /// symbol text decide the rest.
        /// </summary>
        protected override bool FilterInstrument(object item)
        {
            var instrumentViewModel = item as BitGetInstrumentViewModel;

            if (instrumentViewModel == null)
            {
                return false;
            }

            // The type label must match the selected type, ignoring case; ALL passes every type.
            if (this.SelectedType != BitGetConst.ALL && TypeConvertTable[instrumentViewModel.Type].ToUpper() != this.SelectedType.ToUpper())
            {
                return false;
            }

            // When the search text equals _findHint, the row passes without the substring test,
            // though the type check above still applied.
            if (!string.IsNullOrEmpty(this.Instrument) && _findHint != null)
                if (this.Instrument == _findHint)
                    return true;

            // Otherwise the symbol must contain the search text, ignoring case, so "eth" matches
            // ETHUSDT; empty search text shows every row of the chosen type.
            return string.IsNullOrEmpty(this.Instrument)
                || (instrumentViewModel.Symbol ?? "").ToUpper().Contains(this.Instrument.ToUpper())
                ;
        }
    }
}
