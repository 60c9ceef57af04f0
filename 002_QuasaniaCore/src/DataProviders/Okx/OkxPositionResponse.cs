using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.Okx.WebSockets;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx
{
    /// <summary>
    /// OKX WebSocket 持仓响应
    /// </summary>
    /// <remarks>
    /// 该类对应OKX WebSocket API中的Position频道响应数据结构。
    /// 用于接收实时持仓信息更新。
    /// </remarks>
    public class OkxPositionResponse : IWebSocketResponse
    {
        /// <summary>
        /// 工具ID (对应 instId)
        /// 交易对的唯一标识符
        /// </summary>
        [JsonProperty("instId")]
        public string? InstrumentId { get; set; }

        /// <summary>
        /// 工具类型 (对应 instType)
        /// SPOT: 现货 / MARGIN: 币币杠杆 / SWAP: 永续合约 / FUTURES: 交割合约 / OPTION: 期权
        /// </summary>
        [JsonProperty("instType")]
        public string? InstrumentType { get; set; }

        /// <summary>
        /// 持仓数量 (对应 pos)
        /// 正数代表多头持仓，负数代表空头持仓
        /// </summary>
        [JsonProperty("pos")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double PositionSize { get; set; }

        /// <summary>
        /// 持仓方向 (对应 posSide)
        /// long: 双向持仓多头 / short: 双向持仓空头 / net: 单向持仓
        /// </summary>
        [JsonProperty("posSide")]
        public string? PositionSide { get; set; }

        /// <summary>
        /// 开仓均价 (对应 avgPx)
        /// </summary>
        [JsonProperty("avgPx")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double AveragePrice { get; set; }

        /// <summary>
        /// 未实现收益 (对应 upl)
        /// </summary>
        [JsonProperty("upl")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double UnrealizedPnl { get; set; }

        /// <summary>
        /// 保证金模式 (对应 mgnMode)
        /// cross: 全仓 / isolated: 逐仓
        /// </summary>
        [JsonProperty("mgnMode")]
        public string? MarginMode { get; set; }

        /// <summary>
        /// 杠杆倍数 (对应 lever)
        /// </summary>
        [JsonProperty("lever")]
        public string? Leverage { get; set; }

        /// <summary>
        /// 强平价格 (对应 liqPx)
        /// </summary>
        [JsonProperty("liqPx")]
        public string? LiquidationPrice { get; set; }

        /// <summary>
        /// 保证金币种 (对应 ccy)
        /// </summary>
        [JsonProperty("ccy")]
        public string? Currency { get; set; }

        /// <summary>
        /// 持仓ID (对应 posId)
        /// </summary>
        [JsonProperty("posId")]
        public string? PositionId { get; set; }

        /// <summary>
        /// 更新时间 (对应 uTime)
        /// </summary>
        [JsonProperty("uTime")]
        public string? UpdateTime { get; set; }
    }
}
