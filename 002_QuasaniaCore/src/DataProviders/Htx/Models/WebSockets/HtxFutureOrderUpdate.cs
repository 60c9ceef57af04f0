/*
 * Receives one futures order update from an HTX WebSocket message, deserialized by Newtonsoft from
 * snake_case keys. Unlike the account model, most numeric fields here are non-nullable doubles,
 * ints and longs. Every key uses NullValueHandling.Ignore, so a missing or null value leaves such
 * a field at 0 instead of throwing, and 0 can mean either a real zero or no data. Only
 * TradeAvgPrice and CanceledAt are nullable and can show that a value was absent. When the object
 * is serialized, only null strings and those two nullable numbers are omitted.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Htx.WebSockets;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    public class HtxFutureOrderUpdate : IWebSocketResponse
    {
        private string _symbol;
        private string _contractCode;
        private string _marginMode;
        private string _marginAccount;
        /// <summary>
        /// The same order id arrives twice, as a long here and as text in OrderIdStr. A missing
        /// "order_id" leaves 0 here while OrderIdStr stays null.
        /// </summary>
        private long _orderId;
        private string _orderIdStr;
        private string _clientOrderId;
        private string _direction;
        private string _offset;
        private string _orderPriceType;
        /// <summary>
        /// Kept as the raw integer code the server sends. No mapping to named values happens here,
        /// so comparisons must use the numbers.
        /// </summary>
        private int _orderType;
        private string _orderSource;
        /// <summary>
        /// Price and size values are double, whereas HtxFutureAccountUpdate uses decimal. Combining
        /// the two needs an explicit cast, since C# has no implicit conversion between double and
        /// decimal.
        /// </summary>
        private double _price;
        private double _volume;
        /// <summary>
        /// Raw status code, handled like OrderType. An update without "status" leaves it at 0,
        /// which a reader cannot tell from a status the server actually sent as 0.
        /// </summary>
        private int _status;
        /// <summary>
        /// Nullable, unlike TradeVolume, so a null or missing average stays null instead of 0;
        /// check HasValue before using it.
        /// </summary>
        private double? _tradeAvgPrice;
        private double _tradeVolume;
        private double _tradeTurnover;
        /// <summary>
        /// Fee is a plain double and FeeAsset a separate string. The amount carries no currency on
        /// its own, so read both together.
        /// </summary>
        private double _fee;
        private string _feeAsset;
        private double _profit;
        private double _realProfit;
        private int _leverage;
        /// <summary>
        /// ReduceOnly and IsTpsl are ints rather than bools, so code reading them compares against
        /// numbers instead of testing a flag.
        /// </summary>
        private int _reduceOnly;
        private int _isTpsl;
        /// <summary>
        /// Raw long from the message, with no conversion to DateTime here. CanceledAt is the same
        /// but nullable, so an update without "canceled_at" yields null, while a missing
        /// "created_at" yields 0.
        /// </summary>
        private long _createdAt;
        private long? _canceledAt;
        private string _canceledSource;
        private string _liquidationType;

        [JsonProperty("symbol", NullValueHandling = NullValueHandling.Ignore)]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        [JsonProperty("contract_code", NullValueHandling = NullValueHandling.Ignore)]
        public string ContractCode
        {
            get { return _contractCode; }
            set { _contractCode = value; }
        }

        [JsonProperty("margin_mode", NullValueHandling = NullValueHandling.Ignore)]
        public string MarginMode
        {
            get { return _marginMode; }
            set { _marginMode = value; }
        }

        [JsonProperty("margin_account", NullValueHandling = NullValueHandling.Ignore)]
        public string MarginAccount
        {
            get { return _marginAccount; }
            set { _marginAccount = value; }
        }

        [JsonProperty("order_id", NullValueHandling = NullValueHandling.Ignore)]
        public long OrderId
        {
            get { return _orderId; }
            set { _orderId = value; }
        }

        [JsonProperty("order_id_str", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderIdStr
        {
            get { return _orderIdStr; }
            set { _orderIdStr = value; }
        }

        [JsonProperty("client_order_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOrderId
        {
            get { return _clientOrderId; }
            set { _clientOrderId = value; }
        }

        [JsonProperty("direction", NullValueHandling = NullValueHandling.Ignore)]
        public string Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        [JsonProperty("offset", NullValueHandling = NullValueHandling.Ignore)]
        public string Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        [JsonProperty("order_price_type", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderPriceType
        {
            get { return _orderPriceType; }
            set { _orderPriceType = value; }
        }

        [JsonProperty("order_type", NullValueHandling = NullValueHandling.Ignore)]
        public int OrderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }

        [JsonProperty("order_source", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderSource
        {
            get { return _orderSource; }
            set { _orderSource = value; }
        }

        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double Price
        {
            get { return _price; }
            set { _price = value; }
        }

        [JsonProperty("volume", NullValueHandling = NullValueHandling.Ignore)]
        public double Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        [JsonProperty("trade_avg_price", NullValueHandling = NullValueHandling.Ignore)]
        public double? TradeAvgPrice
        {
            get { return _tradeAvgPrice; }
            set { _tradeAvgPrice = value; }
        }

        [JsonProperty("trade_volume", NullValueHandling = NullValueHandling.Ignore)]
        public double TradeVolume
        {
            get { return _tradeVolume; }
            set { _tradeVolume = value; }
        }

        [JsonProperty("trade_turnover", NullValueHandling = NullValueHandling.Ignore)]
        public double TradeTurnover
        {
            get { return _tradeTurnover; }
            set { _tradeTurnover = value; }
        }

        [JsonProperty("fee", NullValueHandling = NullValueHandling.Ignore)]
        public double Fee
        {
            get { return _fee; }
            set { _fee = value; }
        }

        [JsonProperty("fee_asset", NullValueHandling = NullValueHandling.Ignore)]
        public string FeeAsset
        {
            get { return _feeAsset; }
            set { _feeAsset = value; }
        }

        [JsonProperty("profit", NullValueHandling = NullValueHandling.Ignore)]
        public double Profit
        {
            get { return _profit; }
            set { _profit = value; }
        }

        [JsonProperty("real_profit", NullValueHandling = NullValueHandling.Ignore)]
        public double RealProfit
        {
            get { return _realProfit; }
            set { _realProfit = value; }
        }

        /// <summary>
        /// The C# name Leverage differs from its JSON key "lever_rate". Search for the key when
        /// matching this property against message samples or against LeverRate in
        /// HtxFutureCrossSwap.
        /// </summary>
        [JsonProperty("lever_rate", NullValueHandling = NullValueHandling.Ignore)]
        public int Leverage
        {
            get { return _leverage; }
            set { _leverage = value; }
        }

        [JsonProperty("reduce_only", NullValueHandling = NullValueHandling.Ignore)]
        public int ReduceOnly
        {
            get { return _reduceOnly; }
            set { _reduceOnly = value; }
        }

        [JsonProperty("is_tpsl", NullValueHandling = NullValueHandling.Ignore)]
        public int IsTpsl
        {
            get { return _isTpsl; }
            set { _isTpsl = value; }
        }

        [JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
        public long CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt = value; }
        }

        [JsonProperty("canceled_at", NullValueHandling = NullValueHandling.Ignore)]
        public long? CanceledAt
        {
            get { return _canceledAt; }
            set { _canceledAt = value; }
        }

        [JsonProperty("canceled_source", NullValueHandling = NullValueHandling.Ignore)]
        public string CanceledSource
        {
            get { return _canceledSource; }
            set { _canceledSource = value; }
        }

        [JsonProperty("liquidation_type", NullValueHandling = NullValueHandling.Ignore)]
        public string LiquidationType
        {
            get { return _liquidationType; }
            set { _liquidationType = value; }
        }
    }
}
