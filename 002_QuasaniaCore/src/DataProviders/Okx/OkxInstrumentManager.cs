using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// Manages the OKX instrument list (spot and perpetual swaps) for the add-instrument views and
/// turns chosen instruments into stored Instrument records of the connection. The list shows the
/// provider's own OkxInstrument objects.
/// </summary>
public class OkxInstrumentManager : BaseInstrumentManager<OkxInstrument, OkxInstrument>
{
    private readonly Okx _connection;
    private string _defaultInstrument = "BTC-USDT";
    private string _defaultType = "Spot";

    private readonly List<string> _defaultInstruments = new List<string>
    {
        "BTC-USDT",
        "ETH-USDT",
        "SOL-USDT",
        "XRP-USDT",
        "DOGE-USDT"
    };

    /// <summary>
    /// The stored type of each market type: swaps are stored as the terminal's futures type. The
    /// type list shows the same names.
    /// </summary>
    public static readonly Dictionary<MarketType, string> TypeConvertTable = new Dictionary<MarketType, string>()
    {
        { MarketType.Spot, InstrumentType.Spot },
        { MarketType.Swap, InstrumentType.Swap },
    };

    public OkxInstrumentManager(Okx connection) : base(connection)
    {
        _connection = connection;
        InstrumentColumnCustomization = SystemOptions.Instance.ViewOptions["Okx"];
    }

    /// <summary>
    /// Type match is case-insensitive; any type other than "SPOT" selects the swaps. A null
    /// symbolList means the default instrument list is used. Every element must be an
    /// OkxInstrument or the cast throws.
    /// </summary>
    public override Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
    {
        var marketType = type.ToUpper() == InstrumentType.SPOT ? MarketType.Spot : MarketType.Swap;
        symbolList ??= _defaultInstruments;

        var instruments = insCollection.ConvertAll(a => (OkxInstrument)a)
            .Where(a => a.Type == marketType && symbolList.Contains(a.Symbol))
            .Select(ProviderInstrumentToInstrument)
            .ToList();

        return Task.FromResult(instruments);
    }

    /// <summary>
    /// Flags are set on the dispatcher because they drive bound controls; IsBusy is cleared in
    /// finally so the view does not stay busy when a fetch throws.
    /// </summary>
    public override async Task FetchInstruments()
    {
        try
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                IsBusy = true;
                IsAddEnable = false;
                IsAddAllEnable = false;
                Message = "Load Instruments....Please wait";
            });

            // The instruments come with their notional, worked out from the tickers.
            var instruments = (await _connection.GetInstruments()).Cast<OkxInstrument>().ToList();

            Instruments.Clear();
            MaxCount = instruments.Count;
            foreach (var instrument in instruments.OrderBy(a => a.Symbol))
            {
                Instruments.Add(instrument);
            }

            await Application.Current.Dispatcher.InvokeAsync(() => SelectedInstrument = Instruments.FirstOrDefault());
            IsAddEnable = true;
            IsAddAllEnable = true;
        }
        finally
        {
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
        TypesItems = new ObservableCollection<string> { "Spot", "Future" };
        _selectedType = "Spot";
    }

    protected override bool FilterInstrument(object item)
    {
        if (item is not OkxInstrument instrument || !TypeConvertTable.ContainsKey(instrument.Type)) return false;
        if (TypeConvertTable[instrument.Type].ToUpper() != SelectedType?.ToUpper()) return false;
        // The symbol filter applies only when the typed text differs from _findHint.
        if (!string.IsNullOrEmpty(Instrument) && Instrument != _findHint)
        {
            return (instrument.Symbol ?? "").ToUpper().Contains(Instrument.ToUpper());
        }

        return true;
    }

    /// <summary>
    /// Swaps have no base and quote currency of their own: the contract's currency and the
    /// settlement currency stand for them. The OkxInstrument is kept as XML in ProviderData,
    /// where the client reads the contract value of orders and positions.
    /// </summary>
    protected override Instrument ProviderInstrumentToInstrument(OkxInstrument providerInstrumentVm)
    {
        var instrument = new Instrument
        {
            Symbol = providerInstrumentVm.Symbol,
            TradingHours = "",
            Description = "",
            Type = TypeConvertTable[providerInstrumentVm.Type],
            Multiplier = providerInstrumentVm.CtMult ?? 1,
            Base = string.IsNullOrEmpty(providerInstrumentVm.BaseCcy) ? providerInstrumentVm.CtValCcy : providerInstrumentVm.BaseCcy,
            Quote = string.IsNullOrEmpty(providerInstrumentVm.QuoteCcy) ? providerInstrumentVm.SettleCcy : providerInstrumentVm.QuoteCcy,
            PriceIncrements = providerInstrumentVm.TickSz?.ToString(CultureInfo.InvariantCulture),
            MinLotSize = providerInstrumentVm.LotSz,
            Notional = providerInstrumentVm.Notional,
            ConnectionId = _connection.Id
        };

        using var writer = new StringWriter(CultureInfo.InvariantCulture);
        new XmlSerializer(typeof(OkxInstrument)).Serialize(writer, providerInstrumentVm);
        instrument.ProviderData = writer.ToString();
        return instrument;
    }
}
