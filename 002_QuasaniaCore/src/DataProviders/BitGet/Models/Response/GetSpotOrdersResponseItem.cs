using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// Response model for BitGet API endpoint /api/v2/spot/trade/orderInfo
/// Retrieves information on a single order using either order ID or client order ID
/// Rate Limit: 10 req/sec/UID
/// </summary>
/// <remarks>
/// Request format: api/v2/spot/trade/orderInfo
/// Parameters:
///   symbol (String, Optional): Trading pair symbol (e.g., BTCUSDT)
///   orderId (String, Optional): BitGet order ID
///   clientOid (String, Optional): Client customized order ID
///
/// Network Response Sample:
/// {
///     "code": "00000",
///     "msg": "success",
///     "requestTime": 1695865616662,
///     "data": [
///         {
///             "userId": "2464701482",
///             "symbol": "BTCUSDT",
///             "orderId": "1058499808458588161",
///             "clientOid": "2958288519599833090",
///             "priceAvg": "26436.34",
///             "size": "0.0001",
///             "orderType": "market",
///             "side": "sell",
///             "status": "live",
///             "basePrice": "0",
///             "baseVolume": "0.0001",
///             "quoteVolume": "2.643634",
///             "enterPointSource": "API",
///             "presetTakeProfitPrice": "200",
///             "executeTakeProfitPrice": "100",
///             "presetStopLossPrice": "3000",
///             "executeStopLossPrice": "3100",
///             "cTime": "1695627293150",
///             "tpslType": "normal",
///             "triggerPrice": null
///         }
///     ]
/// }
/// </remarks>
public class GetSpotOrdersResponseItem
{
    /// <summary>
    /// Account ID
    /// </summary>
    [JsonProperty("userId")]
    public string UserId { get; set; }

    /// <summary>
    /// Trading pair
    /// </summary>
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// BitGet order ID
    /// </summary>
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    /// <summary>
    /// Client customized ID
    /// </summary>
    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    /// <summary>
    /// Average price
    /// </summary>
    [JsonProperty("priceAvg")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double PriceAvg { get; set; }

    /// <summary>
    /// Number
    /// </summary>
    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    /// <summary>
    /// Order type (limit, market, post_only, fok, ioc)
    /// </summary>
    [JsonProperty("orderType")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    /// <summary>
    /// Order side (buy, sell)
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// Order status (init, new, live, partial_fill, full_fill, cancelled)
    /// </summary>
    [JsonProperty("status")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    /// <summary>
    /// Base coin transaction amount
    /// </summary>
    [JsonProperty("basePrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BasePrice { get; set; }

    /// <summary>
    /// Accumulated transaction amount denominated in base coin, also known as filled quantities
    /// </summary>
    [JsonProperty("baseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    /// <summary>
    /// Accumulated transaction amount denominated in quote coin, also known as filled cumulative amount
    /// </summary>
    [JsonProperty("quoteVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double QuoteVolume { get; set; }

    /// <summary>
    /// Order source (web, api, sys, auto_render, web_grid, api_grid, app800/dca, pt_trigger_buy, pt_trigger_limit_buy, pt_loss, pt_win, pt_trigger_sell,picturebag,web2b,v2mc,mc_scheme,firepower,layer_grid,copy,app_copy,app_gws)
    /// </summary>
    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    /// <summary>
    /// Preset profit execution price
    /// </summary>
    [JsonProperty("presetTakeProfitPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetTakeProfitPrice { get; set; }

    /// <summary>
    /// Actual profit execution price
    /// </summary>
    [JsonProperty("executeTakeProfitPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? ExecuteTakeProfitPrice { get; set; }

    /// <summary>
    /// Preset stop loss execution price
    /// </summary>
    [JsonProperty("presetStopLossPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopLossPrice { get; set; }

    /// <summary>
    /// Actual stop loss execution price
    /// </summary>
    [JsonProperty("executeStopLossPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? ExecuteStopLossPrice { get; set; }

    /// <summary>
    /// Creation time (Unix millisecond timestamp, e.g., 1690528740601)
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// Take profit, Stop loss Type (normal: normal take profit stop loss; tpsl:position take profit stop loss)
    /// </summary>
    [JsonProperty("tpslType")]
    public string TpslType { get; set; }

    /// <summary>
    /// Trigger Price(Applicable only to spot_profit_loss orders and may be empty; otherwise, it will return 0)
    /// </summary>
    [JsonProperty("triggerPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? TriggerPrice { get; set; }
}
