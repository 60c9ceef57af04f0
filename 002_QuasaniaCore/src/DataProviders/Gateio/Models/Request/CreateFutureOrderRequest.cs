/*
 * Describes the JSON body for placing a futures order, serialized with Newtonsoft.Json under the
 * snake_case names given in each JsonProperty. Price passes through StringToDoubleConverter, and
 * TimeInForce passes through StringEnumConverter, which writes the enum member's name rather than
 * its number. Close, ReduceOnly and PostOnly start as false, so they are always sent even when the
 * caller never sets them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// Only StpAction is left out of the output when null; a null Contract or Text is still written
    /// as JSON null. Size is a long, wider than the int Size used in InitialModel for triggered
    /// orders.
    /// </summary>
    public class CreateFutureOrderRequest : IRequest
    {
        /// <summary>
        /// 合約名稱
        /// </summary>
        [JsonProperty("contract")]
        public string Contract { get; set; }

        /// <summary>
        /// 交易size(正數為做多，負數為做空)
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// 顯示的數量，做多的數量(0表示不冰山)
        /// </summary>
        [JsonProperty("iceberg")]
        public int Iceberg { get; set; }

        /// <summary>
        /// 下單價格
        /// </summary>
        [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }
        
        /// <summary>
        /// 是否平倉訂單
        /// </summary>
        [JsonProperty("close")]
        public bool Close { get; set; } = false;

        /// <summary>
        /// 僅減倉
        /// </summary>
        [JsonProperty("reduce_only")]
        public bool ReduceOnly { get; set; } = false;

        /// <summary>
        /// 訂單時效
        /// </summary>
        [JsonProperty("tif"), JsonConverter(typeof(StringEnumConverter))]
        public GateIoTimeInForce TimeInForce { get; set; }

        /// <summary>
        /// 自訂義資訊
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// 只Maker單
        /// </summary>
        [JsonProperty("post_only")]
        public bool PostOnly { get; set; } = false;

        /// <summary>
        /// 自我交易防護屬性
        /// </summary>
        [JsonProperty("stp_act", NullValueHandling = NullValueHandling.Ignore)]
        public string StpAction { get; set; }
    }
}
