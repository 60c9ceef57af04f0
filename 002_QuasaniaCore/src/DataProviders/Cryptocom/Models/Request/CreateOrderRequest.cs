/*
 * Parameters for placing an order, serialized with the snake_case keys the exchange reads.
 * instrument_name and quantity are written even when null, as an explicit null. side and type are
 * enums, so they are always present. Every other key drops out when null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class CreateOrderRequest : IRequest
    {
        [JsonProperty("instrument_name")]
        public string InstrumentName { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member name, or its EnumMember value, instead of its
        /// integer.
        /// </summary>
        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderSide Side { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderType Type { get; set; }

        /// <summary>
        /// Price travels as a string, so the caller controls its decimal formatting. Notional, by
        /// contrast, is a decimal and goes out as a JSON number.
        /// </summary>
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public string Price { get; set; }

        [JsonProperty("quantity")]
        public string Quantity { get; set; }

        [JsonProperty("notional", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Notional { get; set; }

        [JsonProperty("client_oid", NullValueHandling = NullValueHandling.Ignore)]

        public string ClientOrderId { get; set; }

        /// <summary>
        /// A null list is omitted, while an empty list is written as [].
        /// </summary>
        [JsonProperty("exec_inst", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ExecInst { get; set; }

        /// <summary>
        /// Nullable so the key can be omitted; when set, it is written as text, like Side.
        /// </summary>
        [JsonProperty("time_in_force", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomTimeInForce? TimeInForce { get; set; }

        [JsonProperty("ref_price", NullValueHandling = NullValueHandling.Ignore)]

        public string ReferencePrice { get; set; }
        [JsonProperty("ref_price_type", NullValueHandling = NullValueHandling.Ignore)]

        public string ReferencePriceType { get; set; }

        [JsonProperty("spot_margin", NullValueHandling = NullValueHandling.Ignore)]
        public string SpotMargin { get; set; }

        [JsonProperty("stp_scope", NullValueHandling = NullValueHandling.Ignore)]
        public string StpScope { get; set; }

        [JsonProperty("stp_inst", NullValueHandling = NullValueHandling.Ignore)]
        public string StpInst { get; set; }

        [JsonProperty("stp_id", NullValueHandling = NullValueHandling.Ignore)]
        public string StpId { get; set; }

        [JsonProperty("fee_instrument_name", NullValueHandling = NullValueHandling.Ignore)]
        public string FeeInstrumentName { get; set; }

        [JsonProperty("broker_id", NullValueHandling = NullValueHandling.Ignore)]
        public string BrokerId { get; set; }
    }
}
