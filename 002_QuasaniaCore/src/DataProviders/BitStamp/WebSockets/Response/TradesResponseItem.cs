/*
 * Maps one trade received over the WebSocket. The amount and price come in two forms: a double and
 * the string as sent. Timestamp and MicroTimestamp go through StringToLongConverter instead of
 * default number parsing, so that converter decides how their JSON values become long integers.
 * The other members use Newtonsoft.Json's default handling for their declared types.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets.Response
{
    public class TradesResponseItem
    {
        /// <summary>
        /// The trade id is an int, while BuyOrderId and SellOrderId are long, so a JSON id beyond
        /// int's range would fail to deserialize here.
        /// </summary>
        private int id;
        private long timestamp;
        private double amount;
        private string amountString;
        private double price;
        private string priceString;
        /// <summary>
        /// Kept as a raw int; this class gives the values no meaning.
        /// </summary>
        private int type;
        private long microtimestamp;
        private long buyOrderId;
        private long sellOrderId;

        [JsonProperty("id")]
        public int Id
        {
            get => this.id;
            set => this.id = value;
        }

        [JsonProperty("timestamp"), JsonConverter(typeof(StringToLongConverter))]
        public long Timestamp
        {
            get => this.timestamp;
            set => this.timestamp = value;
        }

        [JsonProperty("amount")]
        public double Amount
        {
            get => this.amount;
            set => this.amount = value;
        }

        [JsonProperty("amount_str")]
        public string AmountString
        {
            get => this.amountString;
            set => this.amountString = value;
        }

        [JsonProperty("price")]
        public double Price
        {
            get => this.price;
            set => this.price = value;
        }

        [JsonProperty("price_str")]
        public string PriceString
        {
            get => this.priceString;
            set => this.priceString = value;
        }

        [JsonProperty("type")]
        public int Type
        {
            get => this.type;
            set => this.type = value;
        }

        [JsonProperty("microtimestamp"), JsonConverter(typeof(StringToLongConverter))]
        public long MicroTimestamp
        {
            get => this.microtimestamp;
            set => this.microtimestamp = value;
        }

        /// <summary>
        /// A missing "buy_order_id" or "sell_order_id" leaves the value at 0, since both are
        /// non-nullable longs.
        /// </summary>
        [JsonProperty("buy_order_id")]
        public long BuyOrderId
        {
            get => this.buyOrderId;
            set => this.buyOrderId = value;
        }

        [JsonProperty("sell_order_id")]
        public long SellOrderId
        {
            get => this.sellOrderId;
            set => this.sellOrderId = value;
        }
    }
}
