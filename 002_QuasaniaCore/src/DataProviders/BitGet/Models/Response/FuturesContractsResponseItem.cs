/*
 * Describes one futures contract returned by BitGet, bound from JSON by Newtonsoft.Json through
 * the JsonProperty keys. Trade minimums, place values, order and position limits, price ratio
 * limits and fee rates pass through StringToDoubleConverter into doubles. Status, leverage, time
 * and order-quantity fields stay as the strings received. A consumer can use MinTradeNum or
 * TakerFeeRate directly as numbers, but has to parse MinLever or MaxOrderQty first.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// No property has an initializer, so a missing key leaves a double at 0 and a string or array at
/// null; a caller cannot tell a missing double from a real zero.
/// </summary>
public class FuturesContractsResponseItem
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }
    [JsonProperty("baseCoin")]
    public string BaseCoin { get; set; }
    [JsonProperty("quoteCoin")]
    public string QuoteCoin { get; set; }
    [JsonProperty("minTradeNum"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MinTradeNum { get; set; }
    [JsonProperty("priceEndStep"), JsonConverter(typeof(StringToDoubleConverter))]
    public double PriceEndStep { get; set; }
    /// <summary>
    /// VolumePlace and PricePlace are doubles, so any use of them as an integer needs an explicit
    /// cast.
    /// </summary>
    [JsonProperty("volumePlace"), JsonConverter(typeof(StringToDoubleConverter))]
    public double VolumePlace { get; set; }
    [JsonProperty("pricePlace"), JsonConverter(typeof(StringToDoubleConverter))]
    public double PricePlace { get; set; }
    [JsonProperty("sizeMultiplier"), JsonConverter(typeof(StringToDoubleConverter))]
    public double SizeMultiplier { get; set; }
    [JsonProperty("symbolType")]
    public string SymbolType { get; set; }
    /// <summary>
    /// The JSON key writes USDT in capitals while the property uses MinTradeUsdt; the attribute
    /// keeps them linked.
    /// </summary>
    [JsonProperty("minTradeUSDT"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MinTradeUsdt { get; set; }
    [JsonProperty("maxSymbolOrderNum"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxSymbolOrderNum { get; set; }
    [JsonProperty("maxProductOrderNum"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxProductOrderNum { get; set; }
    [JsonProperty("maxPositionNum"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxPositionNum { get; set; }
    [JsonProperty("symbolStatus")]
    public string SymbolStatus { get; set; }
    /// <summary>
    /// OffTime through OpenTime stay strings instead of being converted like the long timestamps in
    /// the cross-margin model, so any comparison or arithmetic on them needs parsing first.
    /// </summary>
    [JsonProperty("offTime")]
    public string OffTime { get; set; }
    [JsonProperty("limitOpenTime")]
    public string LimitOpenTime { get; set; }
    [JsonProperty("deliveryTime")]
    public string DeliveryTime { get; set; }
    [JsonProperty("deliveryStartTime")]
    public string DeliveryStartTime { get; set; }
    [JsonProperty("deliveryPeriod")]
    public string DeliveryPeriod { get; set; }
    [JsonProperty("launchTime")]
    public string LaunchTime { get; set; }
    [JsonProperty("fundInterval")]
    public string FundInterval { get; set; }
    [JsonProperty("minLever")]
    public string MinLever { get; set; }
    [JsonProperty("maxLever")]
    public string MaxLever { get; set; }
    [JsonProperty("posLimit")]
    public string PosLimit { get; set; }
    [JsonProperty("maintainTime")]
    public string MaintainTime { get; set; }
    [JsonProperty("openTime")]
    public string OpenTime { get; set; }
    [JsonProperty("maxMarketOrderQty")]
    public string MaxMarketOrderQty { get; set; }
    [JsonProperty("maxOrderQty")]
    public string MaxOrderQty { get; set; }
    [JsonProperty("buyLimitPriceRatio"), JsonConverter(typeof(StringToDoubleConverter))]
    public double BuyLimitPriceRatio { get; set; }
    [JsonProperty("sellLimitPriceRatio"), JsonConverter(typeof(StringToDoubleConverter))]
    public double SellLimitPriceRatio { get; set; }
    [JsonProperty("feeRateUpRatio"), JsonConverter(typeof(StringToDoubleConverter))]
    public double FeeRateUpRatio { get; set; }
    [JsonProperty("makerFeeRate"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MakerFeeRate { get; set; }
    [JsonProperty("takerFeeRate"), JsonConverter(typeof(StringToDoubleConverter))]
    public double TakerFeeRate { get; set; }
    [JsonProperty("openCostUpRatio"), JsonConverter(typeof(StringToDoubleConverter))]
    public double OpenCostUpRatio { get; set; }
    /// <summary>
    /// SupportMarginCoins is read from a JSON array of strings; it stays null when the key is
    /// missing, while an empty JSON array gives a zero-length array.
    /// </summary>
    [JsonProperty("supportMarginCoins")]
    public string[] SupportMarginCoins { get; set; }
}
