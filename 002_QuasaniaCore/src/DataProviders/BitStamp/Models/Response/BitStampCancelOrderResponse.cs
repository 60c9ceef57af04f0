/*
 * Maps the JSON reply to an order cancel request.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    public class BitStampCancelOrderResponse
    {
        private long id;
        private string? amount;
        private string? price;
        private int? type;
        private string? market;

        /// <summary>
        /// Id is a non-nullable long, so a reply without "id" leaves it at 0, not null.
        /// </summary>
        [JsonProperty("id")]
        public long Id
        {
            get => this.id;
            set => this.id = value;
        }

        /// <summary>
        /// Amount and Price stay as the raw JSON strings with no numeric parsing here, and they are
        /// null when the keys are absent.
        /// </summary>
        [JsonProperty("amount")]
        public string? Amount
        {
            get => this.amount;
            set => this.amount = value;
        }

        [JsonProperty("price")]
        public string? Price
        {
            get => this.price;
            set => this.price = value;
        }

        /// <summary>
        /// Nullable, so a missing "type" stays null rather than defaulting to 0.
        /// </summary>
        [JsonProperty("type")]
        public int? Type
        {
            get => this.type;
            set => this.type = value;
        }

        [JsonProperty("market")]
        public string? Market
        {
            get => this.market;
            set => this.market = value;
        }
    }
}
