/*
 * Newtonsoft.Json fills this from the exchange's order JSON. The JsonIgnore aliases read and write
 * the mapped fields, so both names always hold one value, and only the mapped names reach JSON.
 * Side, type and status are read from their EnumMember texts.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Cryptocom.Enums;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Shared
{
    /// <summary>
    /// One order as the exchange reports it (open orders, order updates). Amounts stay strings as
    /// sent. Symbol, Type, HistoricalAveragePrice, QuantityTraded, Time, UpdatedTimestamp and
    /// TriggerPrice are other names some client pieces use for the same fields.
    /// </summary>
    public class OpenOrder
    {
        [JsonProperty("order_id")]
        public string? OrderId { get; set; }

        [JsonProperty("client_oid")]
        public string? ClientOrderId { get; set; }

        [JsonProperty("instrument_name")]
        public string? InstrumentName { get; set; }

        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderSide Side { get; set; }

        [JsonProperty("order_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderType OrderType { get; set; }

        /// <summary>
        /// Not nullable: when the status key is missing, Status stays New, the enum's zero value.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderStatus Status { get; set; }

        [JsonProperty("quantity")]
        public string? Quantity { get; set; }

        [JsonProperty("limit_price")]
        public string? LimitPrice { get; set; }

        [JsonProperty("avg_price")]
        public string? AveragePrice { get; set; }

        [JsonProperty("cumulative_quantity")]
        public string? CumulativeQuantity { get; set; }

        [JsonProperty("ref_price")]
        public string? RefPrice { get; set; }

        /// <summary>
        /// Times are held as whole numbers in a long; the string aliases below format and parse
        /// them with the invariant culture.
        /// </summary>
        [JsonProperty("create_time")]
        public long CreateTime { get; set; }

        [JsonProperty("update_time")]
        public long UpdateTime { get; set; }

        [JsonIgnore]
        public string? Symbol { get => InstrumentName; set => InstrumentName = value; }

        [JsonIgnore]
        public string Type
        {
            // Gives the member name, which matches the exchange text, for example "STOP_LIMIT".
            get => OrderType.ToString();
            // Enum.Parse is case sensitive, so "limit" or an unknown name throws and OrderType
            // keeps its old value.
            set => OrderType = System.Enum.Parse<CryptocomOrderType>(value);
        }

        [JsonIgnore]
        public string? HistoricalAveragePrice { get => AveragePrice; set => AveragePrice = value; }

        [JsonIgnore]
        public string? QuantityTraded { get => CumulativeQuantity; set => CumulativeQuantity = value; }

        [JsonIgnore]
        public string? TriggerPrice { get => RefPrice; set => RefPrice = value; }

        [JsonIgnore]
        public string Time
        {
            // For example, a CreateTime of 12345 reads as "12345", and setting "12345" stores
            // 12345 again.
            get => CreateTime.ToString(CultureInfo.InvariantCulture);
            // Null or non-numeric text makes long.Parse throw, so CreateTime is left unchanged.
            set => CreateTime = long.Parse(value, CultureInfo.InvariantCulture);
        }

        [JsonIgnore]
        public string UpdatedTimestamp
        {
            get => UpdateTime.ToString(CultureInfo.InvariantCulture);
            set => UpdateTime = long.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
