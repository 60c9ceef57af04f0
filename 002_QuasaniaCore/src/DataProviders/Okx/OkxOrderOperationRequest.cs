using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx
{
    /// <summary>
    /// OKX订单操作请求
    /// 用于OKX WebSocket API的订单操作请求，包括下单、撤单、改单等。
    /// 参考文档: https://www.okx.com/docs-v5/en/#order-book-trading-trade-post-place-order
    /// </summary>
    /// <remarks>
    /// 该类提供了所有可能的订单操作参数，根据具体操作类型使用相应的属性。
    /// </remarks>
    public class OkxOrderOperationRequest : IRequest
    {
        /// <summary>
        /// 工具ID (对应 instId)
        /// 交易对的唯一标识符，如 "BTC-USDT", "ETH-USDT" 等
        /// </summary>
        [JsonProperty("instId")]
        public string? InstrumentId { get; set; }

        /// <summary>
        /// 订单类型 (对应 ordType)
        /// limit 普通限价委托单 / market 市价委托单 / post_only 只做maker委托单 / fok 全部成交或None委托单 / ...
        /// </summary>
        [JsonProperty("ordType")]
        public string? OrderType { get; set; }

        /// <summary>
        /// 交易订单ID (对应 ordId)
        /// 撤单操作时必须提供此ID或 clOrdId
        /// </summary>
        [JsonProperty("ordId", NullValueHandling = NullValueHandling.Ignore)]
        public string? OrderId { get; set; }

        /// <summary>
        /// 策略委托ID (对应 algoId)
        /// </summary>
        [JsonProperty("algoId", NullValueHandling = NullValueHandling.Ignore)]
        public string? AlgoId { get; set; }

        /// <summary>
        /// 策略委托订单ID (对应 algoClOrdId)
        /// OKX API: Client-supplied Algo ID
        /// </summary>
        [JsonProperty("algoClOrdId", NullValueHandling = NullValueHandling.Ignore)]
        public string? AlgoClientOrderId { get; set; }

        /// <summary>
        /// 客户端分配的订单ID (对应 clOrdId)
        /// 撤单操作时可使用此ID替代 ordId
        /// </summary>
        [JsonProperty("clOrdId", NullValueHandling = NullValueHandling.Ignore)]
        public string? ClientOrderId { get; set; }

        /// <summary>
        /// 订单方向 (对应 side)
        /// buy: 买入 / sell: 卖出
        /// </summary>
        [JsonProperty("side", NullValueHandling = NullValueHandling.Ignore)]
        public string? Side { get; set; }

        /// <summary>
        /// 交易模式 (对应 tdMode)
        /// isolated: 逐仓 / cross: 全仓
        /// </summary>
        [JsonProperty("tdMode", NullValueHandling = NullValueHandling.Ignore)]
        public string? TradeMode { get; set; }

        /// <summary>
        /// 委托数量 (对应 sz)
        /// 在交易对单位下单时，代表数量，币币指市场买卖(instType=SPOT且tgtCcy=base_ccy)、币币杠杆(instType=MARGIN)、交割/永续/期权(instType=SWAP/FUTURES/OPTION)，单位都是张；
        /// 当instType=SPOT且tgtCcy=quote_ccy时代表交易额，单位是报价币种，如BTC-USDT买入，市价单时指USDT数量。
        /// </summary>
        [JsonProperty("sz", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? Size { get; set; }

        /// <summary>
        /// 委托价格 (对应 px)
        /// 委托限价单、只做maker限价单、全部成交限价委托单适用
        /// </summary>
        [JsonProperty("px", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? Price { get; set; }

        /// <summary>
        /// 委托订单价格 (对应 orderPx)
        /// 条件单的委托单价格，触发时按该价格委托。如果该参数的值设置为-1，则以市场价撮合，此时行情（包括跌停、跌停）将不再具有参考性，市价单将都具有更大的成交滑点
        /// </summary>
        [JsonProperty("orderPx", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? OrderPrice { get; set; }

        /// <summary>
        /// 触发价格 (对应 triggerPx)
        /// 当使用止盈止损的条件单时，必须设置止损触发价
        /// </summary>
        [JsonProperty("triggerPx", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? TriggerPrice { get; set; }

        /// <summary>
        /// 触发价格类型 (对应 triggerPxType)
        /// Parameters: 触发策略委托生成后依据的价格类型
        ///             last（最新成交价格）
        ///             mark（标记价格）
        ///             index（指数价格）
        ///             Default is last
        /// </summary>
        [JsonProperty("triggerPxType", NullValueHandling = NullValueHandling.Ignore)]
        public string? TriggerPriceType { get; set; }

        /// <summary>
        /// 止盈触发价 (对应 tpTriggerPx)
        /// Conditional default parameters：当订单参数中有 tpOrdPx 则默认值为 last，没有则为 null
        /// Parameters: 止盈触发价格，如果止盈委托价格（tpOrdPx）为-1，则以市场价合约委托，否则视为限价合约委托。
        ///             如果填写此参数，必须填写 止盈触发价格类型（tpTriggerPxType） last最新价格, mark标记价格, index指数价格 
        /// 只做多 (long) ：tpTriggerPx ＞ last; 
        /// 只做空 (short) ：tpTriggerPx ＜ last
        /// </summary>
        [JsonProperty("tpTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? TakeProfitTriggerPrice { get; set; }

        /// <summary>
        /// 止盈委托价 (对应 tpOrdPx)
        /// Conditional default parameters：当订单参数中有 tpTriggerPx 运行模式为限价合约委托时则默认值为市场价-1，否则为 null
        /// Parameters: 止盈委托价格，如果止盈委托价格（tpOrdPx）为-1，则以市场价合约委托，否则视为限价合约委托
        /// </summary>
        [JsonProperty("tpOrdPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? TakeProfitOrderPrice { get; set; }

        /// <summary>
        /// 止盈触发价类型 (对应 tpTriggerPxType)
        /// Conditional default parameters：当订单参数中有 tpOrdPx 则默认值为 last，没有则为 null
        /// Parameters: 止盈触发价格类型 last最新价格, mark标记价格, index指数价格
        /// </summary>
        [JsonProperty("tpTriggerPxType", NullValueHandling = NullValueHandling.Ignore)]
        public string? TakeProfitTriggerPriceType { get; set; }

        /// <summary>
        /// 止损触发价 (对应 slTriggerPx)
        /// Conditional default parameters：当订单参数中有 slOrdPx 则默认值为 last，没有则为 null
        /// Parameters: 止损触发价格，如果止损委托价格（slOrdPx）为-1，则以市场价合约委托，否则视为限价合约委托。
        ///             如果填写此参数，必须填写 止损触发价格类型（slTriggerPxType）
        /// <para>
        /// 止损触发价格要求：
        /// 只做多 (long) ：结算后订单滑点(slOrdPx) ＜ 止损触发价格(slTriggerPx) ＜ last; 
        /// 只做空 (short) ：last ＜ 止损触发价格(slTriggerPx) ＜ 结算后订单滑点(slOrdPx)
        /// </para>
        /// </summary>
        [JsonProperty("slTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? StopLossTriggerPrice { get; set; }

        /// <summary>
        /// 止损委托价 (对应 slOrdPx)
        /// Conditional default parameters：当订单参数中有 slTriggerPx 运行模式为限价合约委托时则默认值为市场价-1，否则为 null
        /// Parameters: 止损委托价格，如果止损委托价格（slOrdPx）为-1，则以市场价合约委托，否则视为限价合约委托
        /// </summary>
        [JsonProperty("slOrdPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? StopLossOrderPrice { get; set; }

        /// <summary>
        /// 止损触发价类型 (对应 slTriggerPxType)
        /// Conditional default parameters：当订单参数中有 slOrdPx 则默认值为 last，没有则为 null
        /// Parameters: 止损触发价格类型 last最新价格, mark标记价格, index指数价格
        /// </summary>
        [JsonProperty("slTriggerPxType", NullValueHandling = NullValueHandling.Ignore)]
        public string? StopLossTriggerPriceType { get; set; }

        /// <summary>
        /// 修改后的数量 (对应 newSz)
        /// 改单操作时使用，单位同 Size
        /// </summary>
        [JsonProperty("newSz", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? NewSize { get; set; }

        /// <summary>
        /// 修改后的触发价格 (对应 newTriggerPx)
        /// 改单操作时使用
        /// </summary>
        [JsonProperty("newTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewTriggerPrice { get; set; }

        /// <summary>
        /// 修改后的委托价格 (对应 newOrdPx)
        /// 改单操作时使用
        /// </summary>
        [JsonProperty("newOrdPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewOrderPrice { get; set; }

        /// <summary>
        /// 修改后的价格 (对应 newPx)
        /// 改单操作时使用，调整委托限价单的委托价格
        /// </summary>
        [JsonProperty("newPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewPrice { get; set; }

        /// <summary>
        /// 修改后的止盈触发价 (对应 newTpTriggerPx)
        /// 改单操作时使用，调整止盈触发价
        /// </summary>
        [JsonProperty("newTpTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewTakeProfitTriggerPrice { get; set; }

        /// <summary>
        /// 修改后的止盈委托价 (对应 newTpOrdPx)
        /// 改单操作时使用，调整止盈委托价
        /// </summary>
        [JsonProperty("newTpOrdPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewTakeProfitOrderPrice { get; set; }

        /// <summary>
        /// 修改后的止损触发价 (对应 newSlTriggerPx)
        /// 改单操作时使用，调整止损触发价
        /// </summary>
        [JsonProperty("newSlTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewStopLossTriggerPrice { get; set; }

        /// <summary>
        /// 修改后的止损委托价 (对应 newSlOrdPx)
        /// 改单操作时使用，调整止损委托价
        /// </summary>
        [JsonProperty("newSlOrdPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? NewStopLossOrderPrice { get; set; }

        /// <summary>
        /// 持仓方向 (对应 posSide)
        /// - 买卖模式下: 可不填写 posSide 或使用 net，默认为 net 订单方向
        /// - 开平仓模式下: 当交易模式为逐仓时需要填写，只可选择 long 或 short 的 posSide。
        ///   全仓状态下只可选择 net 的 posSide
        /// </summary>
        [JsonProperty("posSide", NullValueHandling = NullValueHandling.Ignore)]
        public string? PositionSide { get; set; }

        /// <summary>
        /// 订单标签 (对应 tag)
        /// OKX API: Order tag
        /// 用户自定义ID，只能包含数字和大小写字母的字符，并且不能超过16个长度
        /// </summary>
        [JsonProperty("tag", NullValueHandling = NullValueHandling.Ignore)]
        public string? Tag { get; set; }

        /// <summary>
        /// 回调幅度 (对应 callbackRatio)
        /// 移动止损类型的订单，跟踪距离（最高价与委托价的价差）比例，与回调价距应当二选一，有回调幅度时将忽略回调价距
        /// </summary>
        [JsonProperty("callbackRatio", NullValueHandling = NullValueHandling.Ignore)]
        public string? CallbackRatio { get; set; }

        /// <summary>
        /// 回调价距 (对应 callbackSpread)
        /// 移动止损类型的订单，跟踪距离，指的是止损委托价与有效行情极值之间的价差
        /// </summary>
        [JsonProperty("callbackSpread", NullValueHandling = NullValueHandling.Ignore)]
        public string? CallbackSpread { get; set; }

        /// <summary>
        /// 激活价格 (对应 activePx)
        /// 策略委托触发后，生成的限价单的委托价格。委托价格可参考orderPx
        /// </summary>
        [JsonProperty("activePx", NullValueHandling = NullValueHandling.Ignore)]
        public string? ActivePrice { get; set; }

        /// <summary>
        /// 初始触发价 (对应 moveTriggerPx)
        /// Conditional required parameters: 初始限价对应市场行情，当价格运行到预设目标价格时下单委托（如果没有此参数，订单为市价单）。如果你原始下单为限价单，限价价格参考 orderPx
        /// </summary>
        [JsonProperty("moveTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? MoveTriggerPrice { get; set; }

        /// <summary>
        /// 委托限价 (对应 moveOrderPx)
        /// Conditional required parameters: 限价委托价格，如果你原始下单为限价单，限价价格参考 orderPx
        /// </summary>
        [JsonProperty("moveOrderPx", NullValueHandling = NullValueHandling.Ignore)]
        public string? MoveOrderPrice { get; set; }

        /// <summary>
        /// 保证金币种 (对应 ccy)
        /// 设置下单使用的币种作为保证金，仅适用于全仓杠杆（包含交割和永续合约）
        /// </summary>
        [JsonProperty("ccy", NullValueHandling = NullValueHandling.Ignore)]
        public string? Currency { get; set; }

        /// <summary>
        /// 市价单委托数量的计价单位 (对应 tgtCcy)
        /// base_ccy: 交易货币 / quote_ccy: 计价货币
        /// </summary>
        [JsonProperty("tgtCcy", NullValueHandling = NullValueHandling.Ignore)]
        public string? TargetCurrency { get; set; }

        /// <summary>
        /// 时间间隔 (对应 timeInterval)
        /// Conditional required parameters: 时间间隔，从1到180之间的值，单位：秒，
        /// 当开启时间间隔，会通过拆单下单方式从用户挂单深度中吃掉挂单，剩余未成交部分取消，
        /// 该字段有值时，pxLimit一定有值
        /// </summary>
        [JsonProperty("timeInterval", NullValueHandling = NullValueHandling.Ignore)]
        public string? TimeInterval { get; set; }

        /// <summary>
        /// 冰山委托允许下单的深度价格 (对应 pxLimit)
        /// Conditional required parameters: 当开启时间间隔，代表拆单后每一笔委托能从触及用户自己设置的价格不超过多少的深度，
        /// 该字段有值时，timeInterval一定有值
        /// </summary>
        [JsonProperty("pxLimit", NullValueHandling = NullValueHandling.Ignore)]
        public string? PriceLimit { get; set; }

        /// <summary>
        /// 请求ID (对应 reqId)
        /// OKX API: Request ID
        /// </summary>
        [JsonProperty("reqId", NullValueHandling = NullValueHandling.Ignore)]
        public string? RequestId { get; set; }

        /// <summary>
        /// 只减仓 (对应 reduceOnly)
        /// new_only_reduce_only: 仅允许[只减仓交易策略]的新订单通过
        /// </summary>
        [JsonProperty("reduceOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReduceOnly { get; set; }
    }
}
