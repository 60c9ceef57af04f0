/*
 * Maps one order object from a BitGet futures WebSocket push onto a flat Newtonsoft.Json model.
 * Each property is bound to its JSON key by JsonProperty. Numeric fields pass through
 * StringToDoubleConverter, timestamps through EpochTimeConverter, and side and status through
 * StringEnumConverter into BitGet enums. All other fields stay as raw strings and are not checked
 * here. The class holds no logic; it is only filled by whatever deserializes the message.
 */
using System;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    // Individualni order
    public class FuturesPriceTriggeredOrderResponseItem
    {
        /// <summary>
        /// The null! initializer only silences nullable warnings, so a key missing from the message
        /// leaves the property null; the same holds for every string property below.
        /// </summary>
        [JsonProperty("instId")]
        public string InstId { get; set; } = null!;

        [JsonProperty("orderId")]
        public string OrderId { get; set; } = null!;

        [JsonProperty("clientOid")]
        public string ClientOid { get; set; } = null!;

        /// <summary>
        /// Whatever double appears here is decided by StringToDoubleConverter on read, and a
        /// missing key leaves 0.
        /// </summary>
        [JsonProperty("triggerPrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double TriggerPrice { get; set; }

        [JsonProperty("triggerType")]
        public string TriggerType { get; set; } = null!;

        /// <summary>
        /// EpochTimeConverter produces this DateTime, and if the key is absent the value stays
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [JsonProperty("triggerTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime TriggerTime { get; set; }

        [JsonProperty("planType")]
        public string PlanType { get; set; } = null!;

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        [JsonProperty("executePrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double ExecutePrice { get; set; }

        [JsonProperty("size")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Size { get; set; }

        [JsonProperty("actualSize")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double ActualSize { get; set; }

        [JsonProperty("orderType")]
        public string OrderType { get; set; } = null!;

        /// <summary>
        /// StringEnumConverter matches the JSON text against BitGetOrderSide member names. Text
        /// with no matching member makes deserialization throw, which fails the whole item.
        /// </summary>
        [JsonProperty("side")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BitGetOrderSide Side { get; set; }

        [JsonProperty("tradeSide")]
        public string TradeSide { get; set; } = null!;

        [JsonProperty("posSide")]
        public string PosSide { get; set; } = null!;

        [JsonProperty("marginCoin")]
        public string MarginCoin { get; set; } = null!;

        [JsonProperty("status")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BitGetOrderStatus Status { get; set; }

        [JsonProperty("posMode")]
        public string PosMode { get; set; } = null!;

        [JsonProperty("enterPointSource")]
        public string EnterPointSource { get; set; } = null!;

        [JsonProperty("stopSurplusTriggerType")]
        public string StopSurplusTriggerType { get; set; } = null!;

        [JsonProperty("stopLossTriggerType")]
        public string StopLossTriggerType { get; set; } = null!;

        [JsonProperty("stpMode")]
        public string StpMode { get; set; } = null!;

        /// <summary>
        /// Creation and update times use the same EpochTimeConverter as TriggerTime, so all three
        /// come out as DateTime values.
        /// </summary>
        [JsonProperty("cTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime CreateTime { get; set; }

        [JsonProperty("uTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime UpdateTime { get; set; }
    }
}
