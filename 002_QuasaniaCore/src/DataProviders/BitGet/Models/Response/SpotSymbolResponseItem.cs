/*
 * Describes one spot trading pair from the exchange's symbol list. Numeric fields sent as strings
 * go through the shared StringTo converters into long, int, double or nullable long.
 * MaxTradeAmount, Status, BuyLimitPriceRatio, AreaSymbol and OffTime stay as raw strings, so a
 * caller must parse them itself.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;
public class SpotSymbolResponseItem {
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("baseCoin")]
    public string BaseCoin { get; set; }

    [JsonProperty("quoteCoin")]
    public string QuoteCoin { get; set; }

    /// <summary>
    /// Read through StringToLongConverter into a whole-number long, while MaxTradeAmount below
    /// remains a string.
    /// </summary>
    [JsonProperty("minTradeAmount")]
    [JsonConverter(typeof(StringToLongConverter))]
    public long MinTradeAmount { get; set; }

    /// <summary>
    /// Not converted, so code that puts it beside MinTradeAmount has to parse it first.
    /// </summary>
    [JsonProperty("maxTradeAmount")]
    public string MaxTradeAmount { get; set; }

    [JsonProperty("takerFeeRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double TakerFeeRate { get; set; }

    [JsonProperty("makerFeeRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MakerFeeRate { get; set; }

    [JsonProperty("pricePrecision")]
    [JsonConverter(typeof(StringToIntConverter))]
    public int PricePrecision { get; set; }

    [JsonProperty("quantityPrecision")]
    [JsonConverter(typeof(StringToIntConverter))]
    public int QuantityPrecision { get; set; }

    [JsonProperty("quotePrecision")]
    [JsonConverter(typeof(StringToIntConverter))]
    public int QuotePrecision { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// The JSON key is minTradeUSDT. It goes into an int, not a double.
    /// </summary>
    [JsonProperty("minTradeUSDT")]
    [JsonConverter(typeof(StringToIntConverter))]
    public int MinTradeUsdt { get; set; }

    /// <summary>
    /// Left as a string, while SellLimitPriceRatio below is parsed to double, so the two ratios
    /// have different types.
    /// </summary>
    [JsonProperty("buyLimitPriceRatio")]
    public string BuyLimitPriceRatio { get; set; }

    [JsonProperty("sellLimitPriceRatio")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double SellLimitPriceRatio { get; set; }

    [JsonProperty("areaSymbol")]
    public string AreaSymbol { get; set; }

    [JsonProperty("orderQuantity")]
    [JsonConverter(typeof(StringToIntConverter))]
    public int OrderQuantity { get; set; }

    /// <summary>
    /// This is the only nullable numeric field here, so StringToNullableLongConverter can report a
    /// missing open time as null instead of a default value.
    /// </summary>
    [JsonProperty("openTime")]
    [JsonConverter(typeof(StringToNullableLongConverter))]
    public long? OpenTime { get; set; }

    [JsonProperty("offTime")]
    public string OffTime { get; set; }
}
