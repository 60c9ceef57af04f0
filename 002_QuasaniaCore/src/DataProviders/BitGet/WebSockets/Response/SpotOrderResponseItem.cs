/*
 * Holds one spot order update that Json.NET deserializes, covering the order's identity, requested
 * size, fills, fees and lifecycle status. Quoted numbers go through a string-to-double converter
 * and the two timestamps through an epoch converter. The type, time-in-force, side and status go
 * through StringEnumConverter, so an unknown value in any of those four makes the item fail to
 * deserialize. A few fields, including the fill time and trade id, stay raw strings, and per-coin
 * fees arrive as a nested list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

// Example JSON for this class:
// {
//         "instId": "BTCUSDT",
//         "orderId": "1329862962509156353",
//         "clientOid": "1329862962546933760",
//         "size": "0.10000000",
//         "newSize": "0.10000000",
//         "notional": "0.10392950",
//         "orderType": "market",
//         "force": "gtc",
//         "side": "buy",
//         "fillPrice": "0.0000000000000000",
//         "tradeId": "0",
//         "baseVolume": "0.0000000000000000",
//         "fillTime": "",
//         "fillFee": "0.0000000000000000",
//         "fillFeeCoin": "USDT",
//         "tradeScope": "T",
//         "accBaseVolume": "0.0000000000000000",
//         "priceAvg": "0.0000000000000000",
//         "price": "0.0000000000000000",
//         "status": "live",
//         "cTime": "1765348805942",
//         "uTime": "1765348805995",
//         "stpMode": "none",
//         "feeDetail": [
//         {
//                 "fee": "0.0000000000000000",
//                 "feeCoin": "USDT"
//         }
//         ],
//         "enterPointSource": "API"
// }

public class SpotOrderResponseItem
{
    [JsonProperty("instId")]
    public string InstId { get; set; }

    /// <summary>
    /// Order ids stay strings because the example's 19-digit values exceed the range of integers a
    /// double represents exactly.
    /// </summary>
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("newSize")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double NewSize { get; set; }

    [JsonProperty("notional")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Notional { get; set; }

    [JsonProperty("orderType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("force")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetTimeInForce Force { get; set; }

    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// In the example, a live order with no fill carries zeros here and in the volume and average
    /// fields, so 0 appears where no trade has happened yet.
    /// </summary>
    [JsonProperty("fillPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double FillPrice { get; set; }

    /// <summary>
    /// Kept as text; the example sends "0" for an order that has not traded.
    /// </summary>
    [JsonProperty("tradeId")]
    public string TradeId { get; set; }

    [JsonProperty("baseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    /// <summary>
    /// Not converted to DateTime like cTime and uTime, because the example sends an empty string
    /// here, which this string property simply keeps.
    /// </summary>
    [JsonProperty("fillTime")]
    public string FillTime { get; set; }

    [JsonProperty("fillFee")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double FillFee { get; set; }

    [JsonProperty("fillFeeCoin")]
    public string FillFeeCoin { get; set; }

    [JsonProperty("tradeScope")]
    public string TradeScope { get; set; }

    [JsonProperty("accBaseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AccBaseVolume { get; set; }

    [JsonProperty("priceAvg")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double PriceAvg { get; set; }

    /// <summary>
    /// The market-order example also reads 0 here, so a market order may carry no usable price in
    /// this field.
    /// </summary>
    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    /// <summary>
    /// StringEnumConverter must find a BitGetOrderStatus member for text such as "live", and any
    /// status without one throws and rejects the whole item.
    /// </summary>
    [JsonProperty("status")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }

    [JsonProperty("stpMode")]
    public string StpMode { get; set; }

    /// <summary>
    /// Each element is read from an object holding fee and feeCoin; if feeDetail is absent from the
    /// JSON, this list stays null rather than empty.
    /// </summary>
    [JsonProperty("feeDetail")]
    public List<FeeDetail> FeeDetail { get; set; }

    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }
}
