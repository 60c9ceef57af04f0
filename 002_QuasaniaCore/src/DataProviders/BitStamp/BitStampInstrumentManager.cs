/*
 * Turns BitStamp instruments into the application's Instrument records and feeds an instrument
 * list built on BaseInstrumentManager. FetchInstruments loads instruments from the connection and
 * sorts them by symbol. It then copies price and volume from the ticker with the same symbol and
 * market type and selects the first row, setting several UI properties through
 * Application.Current.Dispatcher. ConvertToInstruments keeps raw instruments of one market type
 * whose symbol is in a given or default list and converts each through
 * ProviderInstrumentToInstrument. FilterInstrument decides which rows match the selected type and
 * the search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.BitStamp.Enums;
using System.Globalization;
using Quasania.Core.Helpers;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.BitStamp
{
    public class BitStampInstrumentManager : BaseInstrumentManager<BitStampInstrumentViewModel, BitStampInstrument>
    {
        private readonly BitStamp _connection;

        /// <summary>
        /// Maps each market type to the type name stored on instruments.
        /// ProviderInstrumentToInstrument falls back to the enum description for a type not listed,
        /// but FilterInstrument indexes the table directly, so there a missing type throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<BitStampMarketType, string> TypeConvertTable = new Dictionary<BitStampMarketType, string>
        {
            {BitStampMarketType.Spot , "Cash" },
            {BitStampMarketType.CFD , "Derivative" },
            {BitStampMarketType.Futures , Quasania.Model.Const.InstrumentType.FUTURE },
        };
        /// <summary>
        /// Symbol list used by ConvertToInstruments when none is given. GetDefaultInstruments
        /// returns this same list object, so changes made through it also change that filter.
        /// </summary>
        private readonly List<string> _selectedSymbols = new List<string> { "BTC/USD", "ETH/USD", "BTC/EUR", "BTC/GBP", "LTC/USD", "ETH/EUR" };

        private string defaultType = "Cash";
        private string defaultIns = "BTC/USD";

        public BitStampInstrumentManager(BitStamp connection)
            : base(connection)
        {
            _connection = connection;
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions["BitStampProvider"];
        }

        protected override Model.Model.Instrument ProviderInstrumentToInstrument(BitStampInstrumentViewModel providerInstrumentVm)
        {
            var result = new Model.Model.Instrument
            {
                Symbol = providerInstrumentVm.MarketSymbol,
                TradingHours = "",
                Description = "",
                Multiplier = 1,
                Base = providerInstrumentVm.Base,
                Quote = providerInstrumentVm.Quote,
                PriceIncrements = providerInstrumentVm.TickSize.ToString(),
                MinLotSize = providerInstrumentVm.MinLotSize,
                Notional = providerInstrumentVm.Notional
            };

            result.Type = TypeConvertTable.ContainsKey(providerInstrumentVm.Type) ? TypeConvertTable[providerInstrumentVm.Type] : EnumHelper.Description(providerInstrumentVm.Type);
            // Replaces the culture-dependent text set above, so the tick size is always written
            // with '.' as the decimal separator: 0.01, not 0,01 under a culture that uses comma
            // decimals.
            result.PriceIncrements = providerInstrumentVm.TickSize.ToString(CultureInfo.InvariantCulture);
            result.ConnectionId = _connection.Id;
            result.ProviderData = Serialize(providerInstrumentVm.DataModel);

            return result;
        }

        public override string GetDefaultType()
        {
            return defaultType;
        }

        public override string GetDefaultInstrument()
        {
            return defaultIns;
        }

        public override Task<List<Model.Model.Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
        {
            var marketType = BitStampMarketType.Spot;

            // Any type other than "CASH", "DERIVATIVE" or FUTURE, compared case-insensitively,
            // falls back to Spot; a null type throws.
            if (type.ToUpper() == "CASH")
                marketType = BitStampMarketType.Spot;
            if (type.ToUpper() == "DERIVATIVE")
                marketType = BitStampMarketType.CFD;
            if (type.ToUpper() == Quasania.Model.Const.InstrumentType.FUTURE)
                marketType = BitStampMarketType.Futures;

            if (symbolList == null)
                symbolList = _selectedSymbols;
            // Every item must be a BitStampInstrument or the cast throws InvalidCastException.
            // Symbol matching is exact and case-sensitive: with type "cash" and no list, only Spot
            // instruments whose symbol is one of the six defaults, such as BTC/USD, remain.
            var instruments = insCollection.ConvertAll(p => (BitStampInstrument)p).Where(i => i.Type == marketType && symbolList.Contains(i.Symbol)).ToList();
            var instrumentList = new List<Model.Model.Instrument>();
            foreach (var instrument in instruments)
            {
                instrumentList.Add(ProviderInstrumentToInstrument(new BitStampInstrumentViewModel(instrument)));
            }

            return Task.FromResult(instrumentList);
        }

        public override List<string> GetDefaultInstruments()
        {
            return _selectedSymbols;
        }

        protected override void FillTypes()
        {
            TypesItems = new System.Collections.ObjectModel.ObservableCollection<string>();
            TypesItems.Add("Cash");
            _selectedType = "Cash";
        }


        public override async Task FetchInstruments()
        {
            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsBusy = true;
                    IsAddEnable = false;
                    IsAddAllEnable = false;
                });

                var connection = this._connection;
                // Returning here still runs the finally block, so IsBusy is cleared while the add
                // buttons stay disabled.
                if (connection == null) return;

                await Application.Current.Dispatcher.InvokeAsync(() => Message = "Loading Instruments...");

                var fetchedInstruments = (await connection.GetInstruments()).ToList();
                var instruments = fetchedInstruments.ConvertAll(p => (BitStampInstrument)p).ToList();

                Instruments.Clear();
                MaxCount = instruments.Count;

                foreach (var item in instruments.OrderBy(i => i.Symbol))
                {
                    Instruments.Add(new BitStampInstrumentViewModel(item)
                    {
                        ConnectionName = _connection.Name
                    });
                }

                //update prices
                var tickers = (await connection.GetTickers()).ToList().ConvertAll(p => (BitStampInstrumentTicker)p).ToList();
                
                foreach (var instrument in Instruments)
                {
                    // Tickers are matched on both symbol and market type, so the same symbol in
                    // two market types gets separate prices; an instrument with no ticker keeps
                    // its existing LastPrice and Vol24.
                    var ticker = tickers.FirstOrDefault(x => x.Symbol == instrument.Symbol && x.MarketType == instrument.Type);
                    if (ticker != null)
                    {
                        instrument.LastPrice = ticker.LastPrice;
                        instrument.Vol24 = ticker.Volume;
                    }
                }

                // Selects the first row, or null when no instrument was fetched.
                await Application.Current.Dispatcher.InvokeAsync<BitStampInstrumentViewModel>(() => SelectedInstrument = Instruments.FirstOrDefault());

                // The add buttons are re-enabled only on success; after an exception they stay
                // disabled and the exception message is shown instead.
                IsAddEnable = true;
                IsAddAllEnable = true;
            }
            catch (Exception ex)
            {
                await Application.Current.Dispatcher.InvokeAsync(() => Message = ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A row passes only if its type's table name equals SelectedType, ignoring case. After
        /// that, an empty search text, a null _findHint, or text equal to _findHint lets every row
        /// through. Otherwise the symbol must contain the text, ignoring case, so "btc" matches
        /// BTC/USD. A null symbol counts as empty and fails any non-empty search.
        /// </summary>
        protected override bool FilterInstrument(object item)
        {
            var instrument = item as BitStampInstrumentViewModel;
            if (instrument == null)
            {
                return false;
            }

            if (TypeConvertTable[instrument.Type].ToUpper() != SelectedType.ToUpper())
            {
                return false;
            }

            if (string.IsNullOrEmpty(Instrument) || _findHint == null || Instrument == _findHint)
            {
                return true;
            }

            if ((instrument.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper()))
            {
                return true;
            }

            return false;
        }
    }
}
