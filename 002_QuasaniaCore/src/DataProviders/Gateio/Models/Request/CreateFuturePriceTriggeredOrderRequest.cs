using Quasania.Core.DataProviders.GateIo.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// Futures price-triggered order body, nesting the order to place (initial) and the condition
    /// that fires it (trigger). It does not implement IRequest, unlike the plain order requests, so
    /// code that accepts IRequest will not take it.
    /// </summary>
    public class CreateFuturePriceTriggeredOrderRequest
    {
        /// <summary>
        /// 委托单信息
        /// </summary>
        [JsonProperty("initial")]
        public InitialModel InitialModel { get; set; }
        
        /// <summary>
        /// 价格触发监控信息，参考Trigger参数
        /// </summary>
        [JsonProperty("trigger")]
        public TriggerModel TriggerModel { get; set; }

        /// <summary>
        /// Sent as a raw string with no enum or converter, so the value must already match the
        /// exchange's expected text exactly. A null value still serializes as null because no
        /// NullValueHandling is set.
        /// </summary>
        [JsonProperty("order_type")]
        public string OrderType { get; set; }
    }

    /// <summary>
    /// Size is an int here, unlike the long used in CreateFutureOrderRequest. A zero size closes
    /// the whole position when triggered. A zero price means market price.
    /// </summary>
    public class InitialModel
    {
        /// <summary>
        /// 合约名称
        /// </summary>
        [JsonProperty("contract")]
        public string Contract { get; set; }

        /// <summary>
        /// 交易数量，绝对值表示size（0 即平仓，也就是当价格被触发后会平掉所有持仓）
        /// </summary>
        [JsonProperty("size")]
        public int Size { get; set; }

        /// <summary>
        /// 交易指定价格，负值表示价格指针跟踪触发（0 表示使用市场价格）
        /// </summary>
        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        /// <summary>
        /// 是否平仓
        /// </summary>
        [JsonProperty("close")]
        public bool Close { get; set; }

        /// <summary>
        /// TIF 策略类型
        /// </summary>
        [JsonProperty("tif"), JsonConverter(typeof(StringEnumConverter))]
        public GateIoTimeInForce TimeInForce { get; set; }

        /// <summary>
        /// 添加的备注信息
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// 不允许开新仓，只许减仓
        /// </summary>
        [JsonProperty("reduce_only")]
        public bool ReduceOnly { get; set; }

        /// <summary>
        /// Plain string with no null handling, so an unset value is sent as JSON null.
        /// </summary>
        [JsonProperty("auto_size")]
        public string AutoSize { get; set; }
    }

    /// <summary>
    /// StrategyType, PriceType and Rule are bare ints written as JSON numbers. The meaning of each
    /// number comes from the exchange, not from any enum here.
    /// </summary>
    public class TriggerModel
    {
        /// <summary>
        /// 触发策略
        /// </summary>
        [JsonProperty("strategy_type")]
        public int StrategyType { get; set; }

        /// <summary>
        /// 使用价格触发的类型
        /// </summary>
        [JsonProperty("price_type")]
        public int PriceType { get; set; }

        /// <summary>
        /// 触发的价格
        /// </summary>
        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        /// <summary>
        /// 价格触发的条件
        /// </summary>
        [JsonProperty("rule")]
        public int Rule { get; set; }

        /// <summary>
        /// 定时任务超时时间
        /// </summary>
        [JsonProperty("expiration")]
        public int Expiration { get; set; }
    }
}
