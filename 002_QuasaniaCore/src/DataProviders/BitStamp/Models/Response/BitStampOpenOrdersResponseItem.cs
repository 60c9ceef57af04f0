using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    /// <summary>
    /// One open order of the open_orders endpoint, also the answer to a placed order. Amount and
    /// price arrive as strings.
    /// </summary>
    public class BitStampOpenOrdersResponseItem
    {
        [JsonProperty("type")]
        public BitStampOrderType Type { get; set; }

        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        [JsonProperty("amount"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        [JsonProperty("currency_pair")]
        public string CurrencyPair { get; set; }

        [JsonProperty("client_order_id")]
        public string ClientOrderId { get; set; }
    }
}
