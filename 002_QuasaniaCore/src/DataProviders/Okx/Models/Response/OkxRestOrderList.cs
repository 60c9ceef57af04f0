using System;
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.Enums;

namespace Quasania.Core.DataProviders.Okx.Models.Response
{
    /// <summary>
    /// Response model for one order row from the exchange's order list endpoint. Numeric price and
    /// size fields go through StringToDoubleConverter, so an empty string such as an unfilled
    /// fillPx arrives as null and not as a parse error. Non-nullable doubles like Size and Price
    /// fall back to 0 when the converter yields null. Fields such as actualSz, actualPx, avgFillPx,
    /// cTime and uTime stay raw strings and must be parsed by callers. ReduceOnly is a string
    /// holding "true" or "false", so compare it as text and not as a boolean. The order price
    /// fields may carry -1, which the exchange uses to mean execution at market price, so do not
    /// treat negative values as invalid.
    /// </summary>
    public class OkxRestOrderList
    {
        /// <summary>
        /// Order ID
        /// </summary>
        [JsonProperty("ordId")] // Already in camelCase
        public string OrderId { get; set; } = null!;

        /// <summary>
        /// Algo ID
        /// </summary>
        [JsonProperty("algoId")] // Already in camelCase
        public string AlgoId { get; set; } = null!;

        /// <summary>
        /// Client-supplied Algo ID
        /// </summary>
        [JsonProperty("algoClOrdId")] // Already in camelCase
        public string AlgoClientOrderId { get; set; } = null!;

        /// <summary>
        /// Client-supplied Order ID
        /// </summary>
        [JsonProperty("clOrdId")] // Already in camelCase (note: 'clOrdId', not 'clientOrderId')
        public string ClientOrderId { get; set; } = null!;


        /// <summary>
        /// Instrument ID, e.g. BTC-USD-SWAP
        /// </summary>
        [JsonProperty("instId")] // Already in camelCase (note: 'instId', not 'instrumentId')
        public string InstrumentId { get; set; } = null!;

        ///<summary>
        ///Instrument type
        ///</summary>
        [JsonProperty("instType")] // Already in camelCase
        public string InstrumentType { get; set; } = null!;

        /// <summary>
        /// Trade Mode.
        /// cross: cross
		/// isolated: isolated
		/// cash: cash
		/// spot_isolated: spot isolated (optional, only applicable to editing orders within 2s to support spot isolated margin trading)
        /// </summary>
        [JsonProperty("tdMode")] // Already in camelCase (note: 'tdMode', not 'tradeMode')
        public string TradeMode { get; set; } = null!;

        /// <summary>
        /// order side, buy sell
        /// </summary>
        [JsonProperty("side")] // Already in camelCase
        public string Side { get; set; } = null!;

        /// <summary>
        /// Position side, long short, this parameter must be filled in for long/short position model
        /// </summary>
        [JsonProperty("posSide")] // Already in camelCase (note: 'posSide', not 'positionSide')
        public string PositionSide { get; set; } = null!;

        /// <summary>
        /// Order type 
        ///market：market order
		///limit：limit order
		///post_only：Post-only order
		///fok：Fill-or-Kill order
		///ioc：Immediate-Or-Cancel order
		///call_auction: opening call auction( call auction is not supported for websocket order channel )
        /// </summary>
        [JsonProperty("ordType")] // Already in camelCase (note: 'ordType', not 'orderType')
        public string OrderType { get; set; } = null!;

        /// <summary>
        /// live
		///partially_filled
        ///filled
        ///canceled
        ///mmp_canceled
        /// </summary>
        [JsonProperty("state")] // Already in camelCase
        public string State { get; set; } = null!;

        /// <summary>
        /// quantity to buy or sell
        /// </summary>
        [JsonProperty("sz")] // Already in camelCase (note: 'sz', not 'size')
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double Size { get; set; }

        /// <summary>
		///Price，only applicable to limit，post_only，fok，ioc order type
		///When placing an option order, one of px/pxUsd/pxVol must be filled in, and only one can be filled in
		///To convert from px to USD for response, you can call the "Get option market data" interface
		/// </summary>
        [JsonProperty("px")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double Price { get; set; }

        /// <summary>
		///Order price for the trigger order when "orderPx" is -1, and the limit price for the chase order.
		/// </summary>
        [JsonProperty("ordPx")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? OrderPrice { get; set; }

        /// <summary>
		/// Trigger price.
		/// </summary>
        [JsonProperty("triggerPx")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? TriggerPrice { get; set; }

        /// <summary>
		///Trigger price type of trigger orders.  
		///last：Last price  
		///mark：Mark price  
		///index：Index price 
		/// </summary>
        [JsonProperty("triggerPxType")] // Already in camelCase
        public string? TriggerPriceType { get; set; }

        /// <summary>
        /// Take-profit trigger price, If you fill in this parameter, you should fill in the take-profit order price as well.
        /// </summary>
        [JsonProperty("tpTriggerPx")] // Already in camelCase (note: 'tpTriggerPx', not 'takeProfitTriggerPrice')
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? TakeProfitTriggerPrice { get; set; }

        /// <summary>
        ///Take-profit order price, If you fill in this parameter, you should fill in the take-profit trigger price as well.
		///If the price is -1, take-profit will be executed at the market price.
        /// </summary>
        [JsonProperty("tpOrdPx")] // Already in camelCase (note: 'tpOrdPx', not 'takeProfitOrderPrice')
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? TakeProfitOrderPrice { get; set; }

        /// <summary>
		///Take-profit trigger price type. 
		///last: last price 
		///index: index price 
		///mark: mark price 
		/// </summary>
        [JsonProperty("tpTriggerPxType")] // Already in camelCase (note: 'tpTriggerPxType', not 'takeProfitTriggerPriceType')
        public string? TakeProfitTriggerPriceType { get; set; }

        /// <summary>
        ///Stop-loss trigger price, If you fill in this parameter, you should fill in the stop-loss order price.
		/// </summary>
        [JsonProperty("slTriggerPx")] // Already in camelCase (note: 'slTriggerPx', not 'stopLossTriggerPrice')
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? StopLossTriggerPrice { get; set; }

        /// <summary>
		///Stop-loss order price, If you fill in this parameter, you should fill in the stop-loss trigger price.
		///If the price is -1, stop-loss will be executed at the market price.
		/// </summary>
        [JsonProperty("slOrdPx")] // Already in camelCase (note: 'slOrdPx', not 'stopLossOrderPrice')
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? StopLossOrderPrice { get; set; }

        /// <summary>
        ///Stop-loss trigger price type. 
        ///last: last price 
        ///index: index price 
        ///mark: mark price 
        /// </summary>
        [JsonProperty("slTriggerPxType")] // Already in camelCase (note: 'slTriggerPxType', not 'stopLossTriggerPriceType')
        public string? StopLossTriggerPriceType { get; set; }

        /// <summary>
        /// averagePrice
        /// </summary>
        [JsonProperty("avgPx")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? AveragePrice { get; set; }

        /// <summary>
		/// Last filled price. If none is filled, it will return "".
		/// </summary>
        [JsonProperty("fillPx")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? FillPrice { get; set; }

        /// <summary>
        ///Fee amount or rebate amount: 
		///Fee and rebate are negative under normal circumstance (Charged by OKX). Such as -0.01.
		///In particular cases, you may get positive fee/rebate value which means rebate from OKX or charge to OKX in addition.
		/// </summary>
        [JsonProperty("fee")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? Fee { get; set; }

        /// <summary>
		/// Rebate amount:
		/// Rebate is 0 and fee is charged by default.
		/// Some users may have 0 fee by the specific APIs (different from zero commission campaign)
		/// </summary>
        [JsonProperty("rebate")] // Already in camelCase
        [JsonConverter(typeof(StringToDoubleConverter))] // String to double conversion
        public double? Rebate { get; set; }

        /// <summary>
        /// reduceOnly
        /// </summary>
        [JsonProperty("reduceOnly")] // Already in camelCase (note: 'reduceOnly', not 'isReduceOnly' - though sometimes represented as boolean)
        public string? ReduceOnly { get; set; } // Actual response from OKX is string "true" or "false"

        /// <summary>
        /// actualSize
        /// </summary>
        [JsonProperty("actualSz")] // Already in camelCase (note: 'actualSz', not 'actualSize')
        public string? ActualSize { get; set; }

        /// <summary>
        ///Actual order price for the trigger order after it is triggered. If you use advance limit order, it is different from the algo order price.
        /// </summary>
        [JsonProperty("actualPx")] // Already in camelCase
        public string? ActualPrice { get; set; }

        /// <summary>
        /// actualSide
        /// </summary>
        [JsonProperty("actualSide")] // Already in camelCase
        public string? ActualSide { get; set; }

        /// <summary>
        /// callbackRatio
        /// </summary>
        [JsonProperty("callbackRatio")] // Already in camelCase
        public string? CallbackRatio { get; set; }

        /// <summary>
        /// timeInterval
        /// </summary>
        [JsonProperty("timeInterval")] // Already in camelCase
        public string? TimeInterval { get; set; }

        /// <summary>
        /// failing information of trigger
        ///51169：Temporarily unavailable for trigger orders
        ///51255：Temporarily unavailable for trigger orders
        ///51156：Leveraged trade of MGN not opened.
        ///51203：Order count exceeds the limit.
        ///50060：Duplicated clOrdId
        ///51268：No position to close.
        ///51169：You don’t have any spot position in xx.
        ///51174：The closing amount of xx position can’t be less than the minimum order size.
        ///51010：Operation not supported by the current account mode.
        ///51020：The order quantity is below the min order amount.
        ///50061：Exceed the maximum number of batch order amendments
        ///50005：API endpoint request timeout (does not imply that the request was successful or failed).Please check the request result using the corresponding query endpoint.
        /// </summary>
        [JsonProperty("failCode")] // Already in camelCase
        public string? FailCode { get; set; }

        /// <summary>
        /// cTime
        /// </summary>
        [JsonProperty("cTime")] // Already in camelCase
        public string? CreateTime { get; set; }

        /// <summary>
        /// uTime
        /// </summary>
        [JsonProperty("uTime")] // Already in camelCase
        public string? UpdateTime { get; set; }

        /// <summary>
        /// linkedOrd
        /// </summary>
        [JsonProperty("linkedOrd")] // Already in camelCase
        public LinkedOrd? LinkedOrd { get; set; }

        /// <summary>
		/// The denomination currency in a TGTCCY order (due date: 2025-5-9). Supports USDT and USDC.
		/// </summary>
        [JsonProperty("tradeQuoteCcy")] // Already in camelCase (note: 'tradeQuoteCcy', not 'tradeQuoteCurrency')
        public string? TradeQuoteCurrency { get; set; }

        /// <summary>
        /// avgFillPx
        /// </summary>
        [JsonProperty("avgFillPx")] // Already in camelCase (note: 'avgFillPx', not 'averageFillPrice')
        public string? AverageFillPrice { get; set; }
    }

    /// <summary>
    /// Holds only the linked order's ID taken from the linkedOrd object.
    /// </summary>
    public class LinkedOrd
    {
        /// <summary>
        /// ordId
        /// </summary>
        [JsonProperty("ordId")] // Already in camelCase
        public string OrderId { get; set; } = null!;
    }
}
