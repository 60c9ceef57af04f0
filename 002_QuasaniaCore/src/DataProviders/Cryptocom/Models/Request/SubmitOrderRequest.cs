/*
 * Newtonsoft.Json writes this as the order's parameters: enums go as their exchange text through
 * StringEnumConverter, and the optional fields are left out when null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    /// <summary>
    /// Parameters of a new order sent on the private websocket. OrderId is the terminal's client
    /// order id; ClientOid (the trading options' tag) stays with the client.
    /// </summary>
    public class SubmitOrderRequest : IRequest
    {
        [JsonProperty("instrument_name")]
        public string InstrumentName { get; set; }

        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderSide Side { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomOrderType Type { get; set; }

        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        /// <summary>
        /// A string, and when null the key is omitted rather than sent as null.
        /// </summary>
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public string Price { get; set; }

        /// <summary>
        /// Not nullable, so it is always sent; left unset it goes as GOOD_TILL_CANCEL, the enum's
        /// zero value.
        /// </summary>
        [JsonProperty("time_in_force")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomTimeInForce TimeInForce { get; set; }

        [JsonProperty("ref_price", NullValueHandling = NullValueHandling.Ignore)]
        public string TriggerPrice { get; set; }

        [JsonProperty("client_oid", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        [JsonIgnore]
        public string ClientOid { get; set; }

        /// <summary>
        /// Nullable so the key is omitted when no instruction is set; a set value goes as POST_ONLY
        /// or REDUCE_ONLY, the member names, because that enum has no EnumMember.
        /// </summary>
        [JsonProperty("exec_inst", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public CryptocomExecInst? ExecInst { get; set; }
    }
}
