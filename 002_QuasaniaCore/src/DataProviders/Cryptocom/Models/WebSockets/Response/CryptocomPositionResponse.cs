/*
 * Deserialization target for one position record, with Json.NET mapping each snake_case key to a
 * property. Quantities, costs, PnL, margins, prices and leverage stay as nullable strings for the
 * caller to parse, and only UpdateTimestampMs is numeric.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomPositionResponse
    {
        [JsonProperty("account_id")]
        public string? AccountId { get; set; }

        [JsonProperty("quantity")]
        public string? Quantity { get; set; }

        [JsonProperty("session_unrealized_pnl")]
        public string? SessionUnrealizedPnl { get; set; }

        [JsonProperty("cost")]
        public string? Cost { get; set; }

        [JsonProperty("open_position_pnl")]
        public string? OpenPositionPnl { get; set; }

        [JsonProperty("open_pos_cost")]
        public string? OpenPosCost { get; set; }

        [JsonProperty("session_pnl")]
        public string? SessionPnl { get; set; }

        [JsonProperty("pos_initial_margin")]
        public string? PosInitialMargin { get; set; }

        [JsonProperty("pos_maintenance_margin")]
        public string? PosMaintenanceMargin { get; set; }

        [JsonProperty("market_value")]
        public string? MarketValue { get; set; }

        [JsonProperty("mark_price")]
        public string? MarkPrice { get; set; }

        [JsonProperty("target_leverage")]
        public string? TargetLeverage { get; set; }

        /// <summary>
        /// A non-nullable long, so a missing update_timestamp_ms leaves 0 rather than null; treat 0
        /// as absent before converting it to a time.
        /// </summary>
        [JsonProperty("update_timestamp_ms")]
        public long UpdateTimestampMs { get; set; }

        [JsonProperty("instrument_name")]
        public string? InstrumentName { get; set; }

        /// <summary>
        /// Kept as free text; no enum limits which values the type key may carry.
        /// </summary>
        [JsonProperty("type")]
        public string? Type { get; set; }
    }
}
