/*
 * Maps an order event received over the WebSocket. Several values arrive in two forms: amount and
 * price as a double plus a string, and the id as a long plus a string. The string forms keep the
 * text as sent, while the double forms hold the nearest binary value. AmountAtCreate,
 * AmountTraded, DateTime and MicroTimestamp are kept as raw strings, so any numeric or date
 * parsing happens in the code that reads this message. OrderSubtype and OrderType are enums that
 * Newtonsoft.Json fills from a JSON number by value, or from a string by member name.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.BitStamp.Enums;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets.Response
{
    public class BitStampOrderMessage
    {
        /// <summary>
        /// No converter is attached here, unlike the balance model, so the JSON "amount" must be
        /// something the default deserializer can read as a double.
        /// </summary>
        private double amount;
        private string amountAtCreate;
        private string amountString;
        private string amountTraded;
        private string clientOrderId;
        private string dateTime;
        private long id;
        private string idString;
        private bool isLiquidation;
        private string microTimestamp;
        private BitStampOrderSubType orderSubtype;
        private BitStampOrderType orderType;
        private double price;
        private string priceString;
        private int tradeAccountId;

        [JsonProperty("amount")]
        public double Amount
        {
            get => this.amount;
            set => this.amount = value;
        }

        [JsonProperty("amount_at_create")]
        public string AmountAtCreate
        {
            get => this.amountAtCreate;
            set => this.amountAtCreate = value;
        }

        [JsonProperty("amount_str")]
        public string AmountString
        {
            get => this.amountString;
            set => this.amountString = value;
        }

        [JsonProperty("amount_traded")]
        public string AmountTraded
        {
            get => this.amountTraded;
            set => this.amountTraded = value;
        }

        [JsonProperty("client_order_id")]
        public string ClientOrderId
        {
            get => this.clientOrderId;
            set => this.clientOrderId = value;
        }

        /// <summary>
        /// Inside this class the name DateTime refers to this string property, so any use of
        /// System.DateTime here needs the full name.
        /// </summary>
        [JsonProperty("datetime")]
        public string DateTime
        {
            get => this.dateTime;
            set => this.dateTime = value;
        }

        /// <summary>
        /// The id is read from both "id" and "id_str". The two are filled independently, and
        /// nothing checks that they agree.
        /// </summary>
        [JsonProperty("id")]
        public long Id
        {
            get => this.id;
            set => this.id = value;
        }

        [JsonProperty("id_str")]
        public string IdString
        {
            get => this.idString;
            set => this.idString = value;
        }

        [JsonProperty("is_liquidation")]
        public bool IsLiquidation
        {
            get => this.isLiquidation;
            set => this.isLiquidation = value;
        }

        [JsonProperty("microtimestamp")]
        public string MicroTimestamp
        {
            get => this.microTimestamp;
            set => this.microTimestamp = value;
        }

        /// <summary>
        /// If the JSON holds a value that matches no enum member, Newtonsoft.Json's default enum
        /// handling decides the outcome.
        /// </summary>
        [JsonProperty("order_subtype")]
        public BitStampOrderSubType OrderSubtype
        {
            get => this.orderSubtype;
            set => this.orderSubtype = value;
        }

        [JsonProperty("order_type")]
        public BitStampOrderType OrderType
        {
            get => this.orderType;
            set => this.orderType = value;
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

        [JsonProperty("trade_account_id")]
        public int TradeAccountId
        {
            get => this.tradeAccountId;
            set => this.tradeAccountId = value;
        }
    }
}
