/*
 * Spot order as returned by the Gate.io API and filled in by Json.NET. The id, amount and price go
 * through the shared string converters, and the status, type, side and finish_as texts go through
 * StringEnumConverter. The fill and fee figures stay as raw strings for callers to parse. Creation
 * and update times each arrive twice: once as a DateTime through EpochSecondsConverter, and once
 * as a raw millisecond count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders
{
    public class SpotOrder
    {
        [JsonProperty("id")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long Id { get; set; }

        [JsonProperty("text")] public string Text { get; set; } = null!;

        [JsonProperty("amend_text")] public string Amend_Text { get; set; } = null!;

        [JsonProperty("create_time")]
        [JsonConverter(typeof(EpochSecondsConverter))]
        public DateTime CreateTime { get; set; }

        [JsonProperty("update_time")]
        [JsonConverter(typeof(EpochSecondsConverter))]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Raw millisecond value, kept unconverted alongside the DateTime CreateTime. The same
        /// applies to UpdateTimeMs.
        /// </summary>
        [JsonProperty("create_time_ms")]
        public long CreateTimeMs { get; set; }

        [JsonProperty("update_time_ms")]
        public long UpdateTimeMs { get; set; }

        /// <summary>
        /// StringEnumConverter matches the status text to a SpotOrderStatus member by name.
        /// Json.NET fails on a value with no matching member, so any new status needs an enum
        /// entry.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderStatus Status { get; set; }

        [JsonProperty("currency_pair")]
        public string CurrencyPair { get; set; } = null!;

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderType Type { get; set; }

        [JsonProperty("account")] public string Account { get; set; } = null!;

        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get; set; }

        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? Price { get; set; }

        [JsonProperty("time_in_force")] public string? TimeInForce { get; set; }

        [JsonProperty("iceberg")] public string? Iceberg { get; set; }

        /// <summary>
        /// From here down, the fill and fee figures remain unparsed strings and must be converted
        /// before any arithmetic.
        /// </summary>
        [JsonProperty("left")] public string? Left { get; set; }

        [JsonProperty("filled_amount")] public string? FilledAmount { get; set; }

        [JsonProperty("fill_price")] public string? FillPrice { get; set; }

        [JsonProperty("filled_total")] public string? FilledTotal { get; set; }

        [JsonProperty("avg_deal_price")] public string? AvgDealPrice { get; set; }

        [JsonProperty("fee")] public string? Fee { get; set; }

        [JsonProperty("fee_currency")] public string? FeeCurrency { get; set; }

        [JsonProperty("point_fee")] public string? PointFee { get; set; }

        [JsonProperty("gt_fee")] public string? GtFee { get; set; }

        [JsonProperty("gt_maker_fee")] public string? GtMakerFee { get; set; }

        [JsonProperty("gt_taker_fee")] public string? GtTakerFee { get; set; }

        /// <summary>
        /// This is the only plain bool on the order, and it stays false when the key is absent.
        /// </summary>
        [JsonProperty("gt_discount")] public bool GtDiscount { get; set; }

        [JsonProperty("rebated_fee")] public string? RebatedFee { get; set; }

        [JsonProperty("rebated_fee_currency")] public string? RebatedFeeCurrency { get; set; }

        /// <summary>
        /// The same StringEnumConverter rule as Status applies here: an unknown finish_as value
        /// makes deserialization of the whole order fail.
        /// </summary>
        [JsonProperty("finish_as")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FinishAsSpot FinishAs { get; set; }
    }
}
