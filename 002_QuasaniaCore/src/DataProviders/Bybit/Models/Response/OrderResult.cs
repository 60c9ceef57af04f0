/*
 * Describes one order as returned by the exchange: identifiers, symbol, type, side and status,
 * price and quantity figures, trigger and stop settings, and creation and update times. Without
 * DataContract, Newtonsoft includes every public property, and JsonProperty only renames its key.
 * The quantity-like decimals go through StringDecimalConverter, Side and OrderStatus go through
 * StringEnumConverter, and the timestamps go through EpochTimeConverter. Price, OrderType and
 * TriggerDirection use Newtonsoft's default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using Quasania.Core.DataProviders.Bybit.Converter;
using Quasania.Core.DataProviders.Bybit.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    public class OrderResult
    {
        private string orderId;
        private string orderLinkId;
        private string blockTradeId;
        private string symbol;
        private OrderType orderType;
        private decimal price;
        private decimal qty;
        /// <summary>
        /// The nullable decimals stay null when their key is absent from the reply, since no setter
        /// runs; Qty and Price fall back to 0 instead.
        /// </summary>
        private decimal? leavesQty;
        private decimal? leavesValue;
        private OrderSide side;
        private OrderStatus orderStatus;
        private decimal? avgPrice;
        private decimal? cumExecQty;
        private decimal? cumExecValue;
        private decimal? triggerPrice;
        private int triggerDirection;
        private decimal? stopLoss;
        private DateTime createdTime;
        private DateTime updatedTime;

        [JsonProperty(PropertyName = "orderId")]
        public string OrderId { get => orderId; set => orderId = value; }

        [JsonProperty(PropertyName = "orderLinkId")]
        public string OrderLinkId { get => orderLinkId; set => orderLinkId = value; }

        [JsonProperty(PropertyName = "blockTradeId")]
        public string BlockTradeId { get => blockTradeId; set => blockTradeId = value; }

        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get => symbol; set => symbol = value; }

        /// <summary>
        /// Without StringEnumConverter, Newtonsoft writes this enum as its number when serializing,
        /// whereas Side and OrderStatus are written as their names.
        /// </summary>
        [JsonProperty(PropertyName = "orderType")]
        public OrderType OrderType { get => orderType; set => orderType = value; }

        /// <summary>
        /// No converter is attached here, so this value goes through Newtonsoft's built-in decimal
        /// reading, unlike Qty below.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public decimal Price { get => price; set => price = value; }

        [JsonProperty(PropertyName = "qty")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal Qty { get => qty; set => qty = value; }

        [JsonProperty(PropertyName = "leavesQty")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? LeavesQty { get => leavesQty; set => leavesQty = value; }

        [JsonProperty(PropertyName = "leavesValue")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? LeavesValue { get => leavesValue; set => leavesValue = value; }

        /// <summary>
        /// StringEnumConverter maps the JSON text to the OrderSide member of the same name; text
        /// that matches no member makes deserialization throw.
        /// </summary>
        [JsonProperty(PropertyName = "side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get => side; set => side = value; }

        [JsonProperty(PropertyName = "orderStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderStatus OrderStatus { get => orderStatus; set => orderStatus = value; }

        [JsonProperty(PropertyName = "avgPrice")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? AvgPrice { get => avgPrice; set => avgPrice = value; }

        [JsonProperty(PropertyName = "cumExecQty")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? CumExecQty { get => cumExecQty; set => cumExecQty = value; }

        [JsonProperty(PropertyName = "cumExecValue")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? CumExecValue { get => cumExecValue; set => cumExecValue = value; }

        [JsonProperty(PropertyName = "triggerPrice")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? TriggerPrice { get => triggerPrice; set => triggerPrice = value; }

        /// <summary>
        /// Kept as the raw integer from the reply; no enum or converter gives its values meaning
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "triggerDirection")]
        public int TriggerDirection { get => triggerDirection; set => triggerDirection = value; }

        [JsonProperty(PropertyName = "stopLoss")]
        [JsonConverter(typeof(StringDecimalConverter))]
        public decimal? StopLoss { get => stopLoss; set => stopLoss = value; }

        /// <summary>
        /// A missing createdTime or updatedTime key leaves DateTime.MinValue, the default, since
        /// DateTime is not nullable.
        /// </summary>
        [JsonProperty(PropertyName = "createdTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime CreatedTime { get => createdTime; set => createdTime = value; }

        [JsonProperty(PropertyName = "updatedTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime UpdatedTime { get => updatedTime; set => updatedTime = value; }

    }
}
