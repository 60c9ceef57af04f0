/*
 * Describes the JSON body for placing a spot order, serialized with Newtonsoft.Json into
 * snake_case keys. Type, Side and TimeInForce go through StringEnumConverter, so the API receives
 * enum member names, while Amount and Price go through StringToDoubleConverter. Unlike the futures
 * request, several fields here carry NullValueHandling.Ignore, so a caller can leave optional
 * values unset and have their keys left out entirely.
 */
using Quasania.Core.DataProviders.GateIo.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// Text, Account and Iceberg are strings that drop out of the JSON when null, so a plain order
    /// can skip them; CurrencyPair has no such setting and is written as null if unset. AutoBorrow,
    /// AutoRepay and PostOnly default to false and are always sent. Iceberg is a string here rather
    /// than the int used in the futures request, so it can carry the empty-string value its comment
    /// describes.
    /// </summary>
    public class CreateSpotOrderRequest : IRequest
    {
        /// <summary>
        /// 自訂義資訊
        /// </summary>
        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; set; }

        /// <summary>
        /// 交易品種
        /// </summary>
        [JsonProperty("currency_pair")]
        public string CurrencyPair { get; set; }
        
        /// <summary>
        /// 訂單類型
        /// </summary>
        [JsonProperty("type"), JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderType Type { get; set; }

        /// <summary>
        /// 交易帳戶類型
        /// </summary>
        [JsonProperty("account", NullValueHandling = NullValueHandling.Ignore)]
        public string Account { get; set; }

        /// <summary>
        /// buy(買) sell(賣)
        /// </summary>
        [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get; set; }

        /// <summary>
        /// 市價單總是以基礎貨幣的數量作為amount的值。市價單買入 5 個BTC，交易應指定“amount”：“5”
        /// </summary>
        [JsonProperty("amount"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        /// <summary>
        /// 限價單價格
        /// </summary>
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        /// <summary>
        /// 訂單效力方式
        /// </summary>
        [JsonProperty("time_in_force"), JsonConverter(typeof(StringEnumConverter))]
        public GateIoTimeInForce TimeInForce { get; set; }

        /// <summary>
        /// 冰山訂單的可見部分。未分配金額的閥值！設置為“0”或“”表示這是一個正常的訂單
        /// </summary>
        [JsonProperty("iceberg", NullValueHandling = NullValueHandling.Ignore)]
        public string Iceberg { get; set; }

        /// <summary>
        /// 用戶借入所需貨幣時用的參數。並允許在錢包賬戶之間轉移，請參閱統一賬戶 API以獲得更多細節。
        /// </summary>
        [JsonProperty("auto_borrow")]
        public bool AutoBorrow { get; set; } = false;

        /// <summary>
        /// 訂單完成後是否自動還款
        /// </summary>
        [JsonProperty("auto_repay")]
        public bool AutoRepay { get; set; } = false;
        
        /// <summary>
        /// maker訂單的標誌
        /// </summary>
        [JsonProperty("post_only")]
        public bool PostOnly { get; set; } = false;
    }
}
