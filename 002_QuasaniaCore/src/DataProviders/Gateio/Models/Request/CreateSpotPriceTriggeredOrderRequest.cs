/*
 * Describes the JSON body for a spot price-triggered order: a trigger condition, the order to
 * submit once it fires, and the market it applies to. Newtonsoft.Json writes the outer keys
 * trigger, put and market, nesting TriggerRuleModel and PutModel under the first two. Prices and
 * amounts use StringToDoubleConverter and enum fields use StringEnumConverter, as in
 * CreateSpotOrderRequest.
 */
using Quasania.Core.DataProviders.GateIo.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// Unlike CreateSpotOrderRequest, this does not implement IRequest. A null Trigger or PutModel
    /// is written as JSON null rather than omitted.
    /// </summary>
    public class CreateSpotPriceTriggeredOrderRequest
    {
        /// <summary>
        /// 觸發信息
        /// </summary>
        [JsonProperty("trigger")]
        public TriggerRuleModel Trigger { get; set; }

        /// <summary>
        /// 提交的訂單配置
        /// </summary>
        [JsonProperty("put")]
        public PutModel PutModel { get; set; }

        /// <summary>
        /// 交易品種
        /// </summary>
        [JsonProperty("market")]
        public string Market { get; set; }
    }
    
    /// <summary>
    /// Price is the level that arms the trigger, separate from PutModel.Price, which prices the
    /// order placed afterwards. Rule is a string here, whereas the futures TriggerModel uses an
    /// int.
    /// </summary>
    public class TriggerRuleModel
    {
        /// <summary>
        /// 觸發價格
        /// </summary>
        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        /// <summary>
        /// 觸發條件
        /// </summary>
        [JsonProperty("rule")]
        public string Rule { get; set; }

        /// <summary>
        /// 定時任務超時時間
        /// </summary>
        [JsonProperty("expiration")]
        public int Expiration { get; set; }
    }

    /// <summary>
    /// Mirrors the core fields of CreateSpotOrderRequest but sets no NullValueHandling, so a null
    /// Account or Text is sent as JSON null. It also has no iceberg, borrow, repay or post-only
    /// options.
    /// </summary>
    public class PutModel
    {
        /// <summary>
        /// 訂單類型
        /// </summary>
        [JsonProperty("type"), JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderType Type { get; set; }

        /// <summary>
        /// buy(買) sell(賣)
        /// </summary>
        [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get; set; }

        /// <summary>
        /// 限價單價格
        /// </summary>
        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        /// <summary>
        /// 下單交易量
        /// </summary>
        [JsonProperty("amount"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        /// <summary>
        /// 交易帳戶類型
        /// </summary>
        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// 訂單效力方式
        /// </summary>
        [JsonProperty("time_in_force"), JsonConverter(typeof(StringEnumConverter))]
        public GateIoTimeInForce TimeInForce { get; set; }

        /// <summary>
        /// 自訂義資訊
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
