/*
 * Describes one position: its index and risk fields, symbol and side, size, average price,
 * leverage, value and balance, plus creation and update times. Newtonsoft includes every public
 * property, and JsonProperty fixes each key. Only Side and the two timestamps carry converters.
 * Unlike those in OrderResult, the decimals here use Newtonsoft's default decimal reading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using Quasania.Core.DataProviders.Bybit.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    public class PositionResult
    {
        private int positionIdx;
        private int riskId;
        private string riskLimitValue;
        private string symbol;
        private OrderSide side;
        private decimal? avgPrice;
        private decimal size;
        private decimal? leverage;
        private decimal? positionValue;
        private decimal? positionBalance;
        private DateTime createdTime;
        private DateTime updatedTime;

        [JsonProperty(PropertyName = "positionIdx")]
        public int PositionIdx { get => positionIdx; set => positionIdx = value; }

        [JsonProperty(PropertyName = "riskId")]
        public int RiskId { get => riskId; set => riskId = value; }

        /// <summary>
        /// Kept as the text from the reply, with no parsing into a number.
        /// </summary>
        [JsonProperty(PropertyName = "riskLimitValue")]
        public string RiskLimitValue { get => riskLimitValue; set => riskLimitValue = value; }

        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get => symbol; set => symbol = value; }

        /// <summary>
        /// StringEnumConverter maps the text to the OrderSide member of the same name and throws on
        /// text that matches none.
        /// </summary>
        [JsonProperty(PropertyName = "side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OrderSide Side { get => side; set => side = value; }

        /// <summary>
        /// Nullable, so a missing key stays null; Size is not nullable and becomes 0 when absent.
        /// </summary>
        [JsonProperty(PropertyName = "avgPrice")]
        public decimal? AvgPrice { get => avgPrice; set => avgPrice = value; }

        [JsonProperty(PropertyName = "size")]
        public decimal Size { get => size; set => size = value; }

        [JsonProperty(PropertyName = "leverage")]
        public decimal? Leverage { get => leverage; set => leverage = value; }

        [JsonProperty(PropertyName = "positionValue")]
        public decimal? PositionValue { get => positionValue; set => positionValue = value; }

        [JsonProperty(PropertyName = "positionBalance")]
        public decimal? PositionBalance { get => positionBalance; set => positionBalance = value; }

        /// <summary>
        /// Both timestamps go through EpochTimeConverter; a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "createdTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime CreatedTime { get => createdTime; set => createdTime = value; }

        [JsonProperty(PropertyName = "updatedTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime UpdatedTime { get => updatedTime; set => updatedTime = value; }

    }
}
