/*
 * Lets a user search the Interactive Brokers connection for contracts of a chosen type, and turns
 * the results into the application's Instrument records. FetchInstruments sends the selected type
 * and typed text to the connection. It then refills the Instruments list with view models sorted
 * by symbol, and FilterInstrument narrows what the list shows. ConvertToInstruments and
 * ProviderInstrumentToInstrument map raw contracts into Instrument objects, translating type names
 * through the two static tables and attaching the connection id and serialized provider data. The
 * default symbol, type and stock list reach the base class only through the three getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.DataProviders.InteractiveBrokers.Models.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;
using Quasania.Core.Controllers;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// The generic arguments pair the list's view model with the raw contract type, and the base
    /// class receives the same connection that is kept in _connection.
    /// </summary>
    public class InteractiveBrokersInstrumentManager : BaseInstrumentManager<IBInstrumentViewModel, IBInstrument>
    {

        /// <summary>
        /// This connection is searched, supplies the id and name stamped on results, and is handed
        /// to the base constructor.
        /// </summary>
        private readonly InteractiveBrokers _connection;
        /// <summary>
        /// Returned as is by GetDefaultInstrument and GetDefaultType, and no shown code reassigns
        /// either.
        /// </summary>
        private string _defaultInstrument = "MES";
        private string _defaultType = "Future";
        /// <summary>
        /// ConvertToInstruments queries these symbols for stocks when no symbol list is passed;
        /// GetDefaultInstruments hands out this same list object, so changes made by callers show
        /// up here.
        /// </summary>
        private List<string> _defaultInstruments = new List<string>();

        /// <summary>
        /// Maps upper-cased display type names to the brokerage's security type codes;
        /// ConvertToInstruments indexes it directly, so an unlisted type throws
        /// KeyNotFoundException. The CFD kinds, the other fund kinds and Plain Currency of the
        /// type list have no code of their own and are sent as named.
        /// </summary>
        public static readonly Dictionary<string, string> TypeConvertTable = new Dictionary<string, string>
        {
            {"STOCK" ,"STK"},
            {"SECURITY", "SECURITY"},

            {"INDEX","IND"},
            {"CASH","CASH"},
            {"FUTURE","FUT"},
            {"FOREX","CASH"},
            {"WARRANT","WAR"},
            {"BSK","BSK"},
            {"BAG","BAG"},
            {"FUND","FUND"},
            {"PAXOS CRYPTO","CRYPTO"}
        };
        /// <summary>
        /// Inverse of TypeConvertTable (CASH gives the list's Forex), applied to contracts coming
        /// back; codes not listed pass through unchanged.
        /// </summary>
        public static readonly Dictionary<string, string> ReverseTypeConvertTable = new Dictionary<string, string>
        {
            {"STK","STOCK"},
            {"SECURITY", "SECURITY"},

            {"IND","INDEX"},
            {"CASH","FOREX"},
            {"FUT","FUTURE"},
            {"WAR","WARRANT"},
            {"BSK","BSK"},
            {"BAG","BAG"},
            {"FUND","FUND"},
            {"CRYPTO","PAXOS CRYPTO"}
        };

        /// <summary>
        /// The column layout for the instrument grid is read from the shared view options under the
        /// "InteractiveBrokersInstrument" key.
        /// </summary>
        public InteractiveBrokersInstrumentManager(InteractiveBrokers connection) : base(connection)
        {
            _connection = connection;
            InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions["InteractiveBrokersInstrument"];
        }

        /// <summary>
        /// Public entry to the protected mapping; ConvertToInstruments calls it for each contract.
        /// </summary>
        public Instrument IBInstrumentToInstrument(IBInstrumentViewModel providerInstrumentVm)
        {
            return ProviderInstrumentToInstrument(providerInstrumentVm);
        }
        /// <summary>
        /// Identity, naming and market fields are copied one to one, and the numeric contract id
        /// becomes the string DpId, so 12345 gives "12345".
        /// </summary>
        protected override Instrument ProviderInstrumentToInstrument(IBInstrumentViewModel providerInstrumentVm)
        {
            var instrument = new Instrument
            {
                DpId = providerInstrumentVm.ConId.ToString(),
                Symbol = providerInstrumentVm.Symbol,
                TradingHours = providerInstrumentVm.TradingHours,
                Description = providerInstrumentVm.LongName,
                LocalSymbol = providerInstrumentVm.LocalSymbol,
                Currency = providerInstrumentVm.Currency,
                Exchange = providerInstrumentVm.Exchange
            };

            if (!string.IsNullOrEmpty(providerInstrumentVm.Multiplier))
            {
                // Parsed with the invariant culture, so "12.5" reads 12.5 whatever the desktop's
                // regional settings; on failure Multiplier keeps its default.
                if (Double.TryParse(providerInstrumentVm.Multiplier,
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out var mult))
                {
                    instrument.Multiplier = mult;
                }
            }

            // Turns a provider code back into a display name, so FUT gives FUTURE; any unlisted
            // code is kept exactly as sent.
            instrument.Type = ReverseTypeConvertTable.ContainsKey(providerInstrumentVm.Type)
                ? ReverseTypeConvertTable[providerInstrumentVm.Type]
                : providerInstrumentVm.Type;

            // Invariant formatting keeps the decimal point, so a tick of 0.25 is stored as "0.25"
            // and not "0,25" under a comma-decimal culture.
            instrument.PriceIncrements = providerInstrumentVm.MinTick.ToString(System.Globalization.CultureInfo.InvariantCulture);
            instrument.ConnectionId = _connection.Id;
            // ProviderData keeps the whole serialized contract model next to the flattened fields.
            instrument.ProviderData = Serialize(providerInstrumentVm.DataModel);

            return instrument;
        }

        /// <summary>
        /// These are the display names offered in the type selector; ConvertToInstruments
        /// upper-cases the chosen one to look it up in TypeConvertTable.
        /// </summary>
        protected override void FillTypes()
        {
            TypesItems = new System.Collections.ObjectModel.ObservableCollection<string>()
            {
                "Stock",
                "Future",
                "Index",
                "Warrant",
                "Bsk",
                "Bag",
                "Share Cfd",
                "Index Cfd",
                "Fund",
                "Fund-Of-Funds",
                "Mutual Fund Asset",
                "Non-Tradeable Insured Fund",
                "Plain Currency",
                "Forex",
                "Continuous Currency Cfd",
                "Crypto CFD",
                "Paxos Crypto",
                "Stock Cfd",
                "Commodity Cfd",
                "Bond Cfd",
                "Treasury Cfd",
                "Fund Cfd"
            };
            
            // Default selection
            _selectedType = "Stock";
        }
        /// <summary>
        /// View filter for the Instruments list: an item passes only if it is an
        /// IBInstrumentViewModel whose type matches the selected type ignoring case, and, when real
        /// search text is present, whose symbol contains that text.
        /// </summary>
        protected override bool FilterInstrument(object item)
        {
            if (!(item is IBInstrumentViewModel ib))
                return false;

            if (ib.Type.ToUpper() != SelectedType.ToUpper())
                return false;

            // Search text equal to _findHint counts as no search, the same as null or blank text.
            if (string.IsNullOrEmpty(Instrument) || _findHint == null || Instrument==_findHint)
            { // нет строки поиска
                return true;
            }
            // Case-insensitive substring test, so the text "es" keeps both MES and ES; a null
            // symbol is read as blank and fails any non-empty text.
            if ((ib.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper()))
            {                    
                return true;
            }
            return false;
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
        /// <summary>
        /// Thin wrapper for a single-symbol search that already uses a converted type code.
        /// </summary>
        private async Task<IEnumerable<object>> GetInstrumentsAsync(IDataProvider provider, string type, string symbol)
        { 
            return await provider.FindInstruments(new FindInstrumentsRequest() { Type = type, Symbol = symbol });
        }
        /// <summary>
        /// The result depends on the arguments: with a symbol list, every item of insCollection is
        /// cast and converted; with no list and a stock type, the default symbols are fetched
        /// first; any other type without a list yields an empty result.
        /// </summary>
        public override async Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string nativeType, List<string> symbolList = null)
        {
            // Display name to provider code: "Future" becomes "FUTURE" and then "FUT".
            string convertedType = TypeConvertTable[nativeType.ToUpper()];
            List<IBInstrument> instr = new List<IBInstrument>();
            if (symbolList != null)
            {
                // The cast throws InvalidCastException if any element is not an IBInstrument.
                instr = insCollection.ConvertAll(value => (IBInstrument)value).ToList();
            }
            else if (convertedType == "STK")
            {
                symbolList = _defaultInstruments;
                var conn = _connection;
                if (conn != null)
                {
                    foreach (var i in symbolList)
                    {
                        // Matches are appended to the caller's insCollection, so the passed list
                        // grows with each default symbol's results.
                        insCollection.AddRange(await GetInstrumentsAsync(conn, convertedType, i));
                    }
                    // Only contracts whose exchange is exactly "OVERNIGHT" are kept; when the
                    // connection is null the result stays empty.
                    instr = insCollection.ConvertAll(value => (IBInstrument)value).Where(st => st.Exchange == "OVERNIGHT").ToList();
                }
            }
            var newInstuments = new List<Instrument>();
            foreach (var i in instr)
            {
                // Each contract goes through a view model so it gets the same mapping as the list
                // entries.
                newInstuments.Add(IBInstrumentToInstrument(new IBInstrumentViewModel(i)));
            }
            return newInstuments;
        }

        

        /// <summary>
        /// Searches with the selected type and typed text, replaces the list contents and enables
        /// adding; the whole search is skipped when either input is empty.
        /// </summary>
        public override async Task FetchInstruments()
        {

            // "Symbol" is treated as an unfilled prompt and cleared, which also makes the check
            // below skip the search.
            if (Instrument == "Symbol")
            {

                Instrument = "";
            }

            if (!(String.IsNullOrEmpty(SelectedType) || String.IsNullOrEmpty(Instrument)))
            {
                try
                {

                    // The busy and add flags are set through the application dispatcher before the
                    // search starts, so the controls show the busy state and block adding while it
                    // runs.
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => {
                        IsBusy = true;
                        IsAddEnable = false;
                        IsAddAllEnable = false;
                    });

                    var conn = _connection;
                    if (conn != null)
                    {

                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => { Message = "Fetching Instruments..."; });

                        FindInstrumentsRequest request = new FindInstrumentsRequest() {

                             Type = SelectedType, 
                             Symbol =  Instrument 
                        };  
                        var data = await conn.FindInstruments(request);

                        // Each returned object is cast to IBInstrument; any other type throws, and
                        // the finally block still clears IsBusy.
                        var instrumentList = data.ToList().ConvertAll(value => (IBInstrument)value).ToList();

                        Instruments.Clear();
                        // MaxCount holds the number of results found.
                        MaxCount = instrumentList.Count;

                        // Results are added in symbol order, each tagged with the connection name.
                        foreach (var ins in instrumentList.OrderBy(i => i.Symbol))
                            Instruments.Add(new IBInstrumentViewModel(ins) { ConnectionName = _connection.Name });

                        // Selects the first result, or null when nothing came back.
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => SelectedInstrument = Instruments.FirstOrDefault());

                        IsAddEnable = true;
                        IsAddAllEnable = true;
                    }
                }
                finally
                {
                    // Runs on success and on exception; the add flags are not reset here, so after
                    // a failed search they stay false.
                    IsBusy = false;
                }
            }
        }
    }
}
