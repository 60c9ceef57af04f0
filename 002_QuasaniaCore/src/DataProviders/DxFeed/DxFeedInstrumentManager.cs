/*
 * Runs instrument searches for the DxFeed connection and converts the chosen results into core
 * Instrument records. A search builds a FindInstrumentsRequest from the selected type and the
 * instrument text and sends it through the connection as an IDataProvider. The results are cast to
 * DxFeedInstrument, wrapped in view models sorted by symbol, and put into the shared Instruments
 * collection. FindInstruments also overwrites the multiplier of each future from a per-product
 * table cached on the connection. Busy, add and message flags are set through the WPF dispatcher,
 * and IsBusy is reset in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.DxFeed.Models.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Controllers;

namespace Quasania.Core.DataProviders.DxFeed
{
    public class DxFeedInstrumentManager : BaseInstrumentManager<DxFeedInstrumentViewModel, Models.DxFeedInstrument>
    {
        /// <summary>
        /// Kept as the concrete DxFeed type for Id, Name and ProductMultipliers; searches reach it
        /// through an IDataProvider cast.
        /// </summary>
        private readonly DxFeed _connection;
        /// <summary>
        /// Returned by GetDefaultInstrument; nothing in this class reassigns it, and the same holds
        /// for lastSelectedType.
        /// </summary>
        private string lastSelectedTicker = "/6E:XCME";
        private string lastSelectedType = "Future";
        /// <summary>
        /// Starts empty and is returned as the same list instance by GetDefaultInstruments, so
        /// callers share it.
        /// </summary>
        private List<string> DefaultTickers = new List<string>();

        public DxFeedInstrumentManager(DxFeed connection) : base(connection)
        {
            _connection = connection;
            // Column layout is read from the view options stored under the "DxFeed" key.
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions["DxFeed"];
        }

        protected override Model.Model.Instrument ProviderInstrumentToInstrument(DxFeedInstrumentViewModel providerInstrumentVm)
        {
            var priceIncrement = "";
            if (!string.IsNullOrEmpty(providerInstrumentVm.PriceIncrements))
            {
                // Only the last comma-separated increment is kept: "0.25,0.5" yields "0.5".
                var increments = providerInstrumentVm.PriceIncrements.Split(',');
                if (increments.Any())
                {
                    priceIncrement = increments.LastOrDefault();
                }
            }
            // The type is mapped back through ReverseTypeConvertTable, so "TWS_OPT" becomes "FOP",
            // and a type without an entry passes through unchanged; ProviderData stores the
            // serialized DataModel.
            return new Model.Model.Instrument()
            {
                Symbol = providerInstrumentVm.Symbol,
                LocalSymbol = providerInstrumentVm.LocalSymbol,
                TradingHours = providerInstrumentVm.TradingHours,
                Currency = providerInstrumentVm.Currency,
                Exchange = providerInstrumentVm.Exchanges,
                Description = providerInstrumentVm.Description,
                Multiplier = providerInstrumentVm.Multiplier,
                PriceIncrements = priceIncrement,
                ConnectionId = _connection.Id,
                Type = ReverseTypeConvertTable.ContainsKey(providerInstrumentVm.Type) ? ReverseTypeConvertTable[providerInstrumentVm.Type] : providerInstrumentVm.Type,
                ProviderData = Serialize(providerInstrumentVm.DataModel)
            };
        }

        protected override void FillTypes()
        {
            TypesItems = new ObservableCollection<string>
            {
                "All",
                "Index",
                "Stock",
                "CFDs",
                "Unknown",
                "Future",
                "FOP"
            };
            // Sets the backing field directly rather than going through the SelectedType property.
            _selectedType = "Future";
        }

        /// <summary>
        /// Returns null when the connection is not an IDataProvider; otherwise it returns the
        /// Instruments collection itself, refilled by this call.
        /// </summary>
        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsBusy = true;
                    IsAddEnable = false;
                    IsAddAllEnable = false;
                });

                var provider = _connection as IDataProvider;
                if (provider == null)
                    return null;

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Message = "Searching instrument(s)...";
                });
                var findRequest = new FindInstrumentsRequest();
                // "All" leaves Type unset so every type is searched; here the type is sent in its
                // original case, whereas FetchInstruments sends it uppercased.
                if (SelectedType != "All")
                {
                    findRequest.Type = SelectedType;
                }

                // Empty text or "All" leaves Symbol unset.
                if (!string.IsNullOrEmpty(Instrument) && Instrument != "All")
                {
                    findRequest.Symbol = $"{Instrument}";
                }

                // Each result is cast to DxFeedInstrument, so any other result type throws
                // InvalidCastException.
                var instruments = (await provider.FindInstruments(findRequest)).ToList().ConvertAll(instrument => (Models.DxFeedInstrument)instrument);

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Message = "";
                });

                var allInstruments = instruments.ToList();
                // Futures are matched without regard to case through ToUpper, and a null Type
                // would throw here.
                var filteredInstruments = allInstruments.Where(_ => _.Type.ToUpper() == "FUTURE").ToList();


                // We need to update the multiplier for items of type Future because the multiplier is retrieved
                // from a different DTO than its actual DTO
                if (filteredInstruments.Any() && !_connection.ProductMultipliers.Any())
                {
                    // Queries every future once to build the table; later calls reuse the cached
                    // table as long as it is not empty.
                    var productRequest = new FindInstrumentsRequest() {Type = "FUTURE"};
                    var products = (await provider.FindInstruments(productRequest)).ToList()
                        .ConvertAll(instrument => (Models.DxFeedInstrument) instrument);
                    // Groups the futures by Product and keeps the first multiplier in each group;
                    // two products "6E" and "ES" give a table with two entries.
                    _connection.ProductMultipliers = products.GroupBy(_ => _.Product)
                        .ToDictionary(_ => _.Key,
                            _ => _.FirstOrDefault().Multiplier);
                }
                foreach (var item in filteredInstruments)
                {
                    // The lookup key is the instrument's Product, as the multipliers are keyed; a
                    // future whose product is not listed keeps its own multiplier.
                    if (_connection.ProductMultipliers.ContainsKey(item.Product))
                    {
                        item.Multiplier = _connection.ProductMultipliers[item.Product];
                    }
                }

                // The collection is cleared and refilled on the calling thread, and only
                // SelectedInstrument is set through the dispatcher.
                Instruments.Clear();
                // MaxCount counts every result, including those that are not futures.
                MaxCount = allInstruments.Count;
                foreach (var item in allInstruments.OrderBy(_ => _.Symbol))
                {
                    Instruments.Add(new DxFeedInstrumentViewModel(item){ConnectionName = _connection.Name});
                }

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    SelectedInstrument = Instruments.FirstOrDefault();
                });

                // These flags are set back to true only when the search succeeds; after an
                // exception they stay false while IsBusy is reset.
                IsAddEnable = true;
                IsAddAllEnable = true;

                return Instruments;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override async Task FetchInstruments()
        {
            // The text "$SPX.X" is cleared, so the empty check below returns without searching.
            if (Instrument == "$SPX.X") Instrument = "";

            // A search needs both a type and instrument text; otherwise the flags and the
            // collection stay as they are.
            if (string.IsNullOrEmpty(SelectedType) || string.IsNullOrEmpty(Instrument))
                return;

            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsBusy = true;
                    IsAddEnable = false;
                    IsAddAllEnable = false;
                });

                var provider = _connection as IDataProvider;
                if(provider != null)
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        Message = "Searching...";
                    });
                    // The type is uppercased for the request, so "Future" is sent as "FUTURE";
                    // "All" sends no type.
                    var request = new FindInstrumentsRequest()
                    {
                        Type = SelectedType != "All" ? SelectedType.ToUpper() : null,
                        Symbol = $"{Instrument}"
                    };

                    // Unlike FindInstruments, this search does not adjust the multipliers of
                    // futures.
                    var instruments = (await provider.FindInstruments(request)).ToList()
                        .ConvertAll(instrument => (Models.DxFeedInstrument)instrument)
                        .ToList();

                    Instruments.Clear();
                    MaxCount = instruments.Count();

                    foreach (var item in instruments.OrderBy(_ => _.Symbol))
                    {
                        Instruments.Add(new DxFeedInstrumentViewModel(item){ConnectionName = _connection.Name});
                    }

                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        SelectedInstrument = Instruments.FirstOrDefault();
                    });

                    IsAddEnable = true;
                    IsAddAllEnable = true;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override List<string> GetDefaultInstruments()
        {
            return DefaultTickers;
        }

        public override string GetDefaultInstrument()
        {
            return lastSelectedTicker;
        }

        public override string GetDefaultType()
        {
            return lastSelectedType;
        }

        protected override bool FilterInstrument(object item)
        {
            var instr = item as DxFeedInstrumentViewModel;
            if (instr == null) return false;
            // Items of any type other than the selected one are hidden; "All" hides none.
            if (SelectedType != "All" && instr.Type.ToUpper() != SelectedType.ToUpper()) return false;
            // Any item of the right type passes when there is no text, when _findHint is null, or
            // when the text equals the hint.
            if (string.IsNullOrEmpty(Instrument) || _findHint == null ||
                Instrument == _findHint) return true;
            // Otherwise the symbol must contain the text, ignoring case: "6e" matches "/6E:XCME",
            // and a null symbol is treated as empty.
            return (instr.Symbol ?? "").ToUpper().Contains(Instrument?.ToUpper());
        }

        /// <summary>
        /// Maps UI type names to provider type names; "FOP" becomes "TWS_OPT", and every other
        /// entry maps to itself.
        /// </summary>
        public static readonly Dictionary<string, string> TypeConvertTable = new Dictionary<string, string>()
        {
            {"Indices", "Indices"},
            {"CFDs", "CFDs"},
            {"Unknown", "Unknown"},
            { "FOP", "TWS_OPT" },
            { "Future", "Future" },
            { "FOREX", "FOREX" }
        };

        /// <summary>
        /// The inverse of TypeConvertTable, used when converting a view model back to an
        /// Instrument.
        /// </summary>
        public static readonly Dictionary<string, string> ReverseTypeConvertTable = new Dictionary<string, string>()
        {
            {"Indices", "Indices"},
            {"CFDs", "CFDs"},
            {"Unknown", "Unknown"},
            { "TWS_OPT", "FOP" },
            { "Future", "Future" },
            { "FOREX", "FOREX" }
        };
    }
}
