using Newtonsoft.Json;
using System;

namespace Quasania.Core.DataProviders.Htx.Models.Request
{
    /// <summary>
    /// Hyphenated names ("account-id", "market-amount") follow the spot/margin API. Price, Amount,
    /// MarketAmount, BorrowAmount, StopPrice and Operator are dropped when null. Symbol, AccountId,
    /// Type, TradePurpose, Source and ClientOrderId are always written, as null if unset. So a
    /// market buy should set MarketAmount and leave Amount null, or both keys get sent.
    /// BorrowAmount is a string while the other amounts are double, so the caller controls its
    /// exact text form.
    /// </summary>
    public class HtxCreateMarginOrderRequest
    {
        /// <summary>
        /// Trading symbol, e.g. "ethusdt, btcusdt" (refer to the trading symbol list)
        /// </summary>
        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Account ID, obtained using GET /v1/account/accounts in Spot/Margin trading
        /// </summary>
        [JsonProperty(PropertyName = "account-id")]
        public string AccountId { get; set; }

        /// <summary>
        /// Order type
        /// Side and order type are joined with "-".
        /// Valid values include
        ///  buy-market: market buy
        ///  sell-market: market sell
        ///  buy-limit: limit buy
        ///  sell-limit: limit sell
        ///  buy-ioc: IOC (Immediate or Cancel) buy order
        ///  sell-ioc: IOC sell order
        ///  buy-limit-maker: Maker order (cancelled directly if it is executed immediately, which ensures the maker rate);
        ///  sell-limit-maker: Maker order
        ///  buy-stop-limit: Stop-limit buy order
        ///  sell-stop-limit: Stop-limit sell order
        ///  buy-limit-fok: FOK- Fill Or Kill Limit buy order 
        ///  sell-limit-fok: FOK- Fill Or Kill Limit sell order
        ///  buy-stop-limit-fok: FOK- Fill Or Kill Stop-limit buy order
        ///  sell-stop-limit-fok: FOK- Fill Or Kill Stop-limit sell order
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// The limit price of the price contingent order
        /// </summary>
        [JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
        public double? Price { get; set; }

        /// <summary>
        /// limit amount of order
        /// market sell order: Quantity of the order (when type = sell-market)
        /// </summary>
        [JsonProperty(PropertyName = "amount", NullValueHandling = NullValueHandling.Ignore)]
        public double? Amount { get; set; }

        /// <summary>
        /// market buy order: Order value (when type = buy-market)
        /// </summary>
        [JsonProperty(PropertyName = "market-amount", NullValueHandling = NullValueHandling.Ignore)]
        public double? MarketAmount { get; set; }

        /// <summary>
        /// Borrow amount, for margin isolated and cross trading
        /// </summary>
        [JsonProperty(PropertyName = "borrow-amount", NullValueHandling = NullValueHandling.Ignore)]
        public string BorrowAmount { get; set; }

        /// <summary>
        /// Trigger price for condition contingent order
        /// </summary>
        [JsonProperty(PropertyName = "stop-price", NullValueHandling = NullValueHandling.Ignore)]
        public double? StopPrice { get; set; }

        /// <summary>
        /// Relational sign of trigger price and current price.
        /// gte: greater than or equal to
        /// lte: less than or equal to
        /// Conditional orders apply
        /// Only be required if operator is specified for the price contingent order.
        /// </summary>
        [JsonProperty(PropertyName = "operator", NullValueHandling = NullValueHandling.Ignore)]
        public string Operator { get; set; }


        /// <summary>
        /// Fund raising strategy
        /// normal-obtaining Transaction (Default)
        /// empty-active Repayment
        /// repay-passive repay
        /// only for margin loan and cross trading
        /// </summary>
        [JsonProperty(PropertyName = "trade-purpose")]
        public string TradePurpose { get; set; }
        
        /// <summary>
        /// api,API Call
        /// margin-api, Leverage lend and cross trading 
        /// </summary>
        [JsonProperty(PropertyName = "source")]
        public string Source { get; set; }

        /// <summary>
        /// Client allocates order ID, no more than 64 characters, must be non-repeatable
        /// </summary>
        [JsonProperty(PropertyName = "clientOrderId")]
        public string ClientOrderId { get; set; }
    }
}
