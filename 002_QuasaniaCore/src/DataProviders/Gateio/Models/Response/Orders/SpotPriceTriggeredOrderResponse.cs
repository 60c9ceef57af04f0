/*
 * Price-triggered spot order as returned by Gate.io. The trigger part holds the watched price, the
 * rule and the expiration, and the put part describes the order to be placed. Json.NET fills all
 * three classes, sending string prices and amounts through the shared converters and text enums
 * through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders
{
    public class SpotPriceTriggeredOrderResponse
    {
        [JsonProperty("trigger")] public TriggerModel Trigger { get; set; } = null!;

        [JsonProperty("put")] public PutModel Put { get; set; } = null!;

        [JsonProperty("id")] public long Id { get; set; }

        [JsonProperty("user")] public int User { get; set; }

        [JsonProperty("market")] public string Market { get; set; } = null!;

        /// <summary>
        /// Creation time becomes a DateTime through EpochSecondsConverter, while FinishedTime below
        /// keeps the raw long from ftime.
        /// </summary>
        [JsonProperty("ctime")]
        [JsonConverter(typeof(EpochSecondsConverter))]
        public DateTime CreationTime { get; set; }

        [JsonProperty("ftime")] public long FinishedTime { get; set; }

        [JsonProperty("fired_order_id")] public long FiredOrderId { get; set; }

        /// <summary>
        /// An unknown status string makes StringEnumConverter throw, which fails deserialization of
        /// the whole response.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SpotPriceTriggeredOrderStatus Status { get; set; }

        [JsonProperty("reason")] public string? Reason { get; set; }
    }

    public class TriggerModel
    {
        /// <summary>
        /// Non-nullable, so a trigger always yields a double price, unlike the put part's price.
        /// </summary>
        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        [JsonProperty("rule")] public string Rule { get; set; } = null!;

        [JsonProperty("expiration")] public int Expiration { get; set; }
    }

    public class PutModel
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderType Type { get; set; }

        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get; set; }

        /// <summary>
        /// Nullable and read with StringToNullableDoubleConverter, so a put order's price can come
        /// back null.
        /// </summary>
        [JsonProperty("price")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Price { get; set; }

        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        [JsonProperty("account")] public string Account { get; set; } = null!;

        [JsonProperty("time_in_force")] public string TimeInForce { get; set; } = null!;

        [JsonProperty("auto_borrow")] public bool AutoBorrow { get; set; }

        [JsonProperty("auto_repay")] public bool AutoRepay { get; set; }

        [JsonProperty("text")] public string? Text { get; set; }
    }
}
