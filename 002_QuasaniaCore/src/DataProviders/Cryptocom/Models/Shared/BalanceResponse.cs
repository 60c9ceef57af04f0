/*
 * Deserialization target for an account balance payload, where Json.NET matches each snake_case
 * JSON key to a property through its JsonProperty attribute. Amounts, margins, PnL, leverage and
 * limits stay as nullable strings, so callers must parse them to numbers themselves and handle
 * null when a key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Shared
{
    public class BalanceResponse
    {
        [JsonProperty("total_available_balance")]
        public string? TotalAvailableBalance { get; set; }

        [JsonProperty("total_margin_balance")]
        public string? TotalMarginBalance { get; set; }

        [JsonProperty("total_initial_margin")]
        public string? TotalInitialMargin { get; set; }

        [JsonProperty("total_position_im")]
        public string? TotalPositionIm { get; set; }

        [JsonProperty("total_haircut")]
        public string? TotalHaircut { get; set; }

        [JsonProperty("total_maintenance_margin")]
        public string? TotalMaintenanceMargin { get; set; }

        [JsonProperty("total_position_cost")]
        public string? TotalPositionCost { get; set; }

        [JsonProperty("total_cash_balance")]
        public string? TotalCashBalance { get; set; }

        [JsonProperty("total_collateral_value")]
        public string? TotalCollateralValue { get; set; }

        [JsonProperty("total_session_unrealized_pnl")]
        public string? TotalSessionUnrealizedPnl { get; set; }

        [JsonProperty("instrument_name")]
        public string? InstrumentName { get; set; }

        [JsonProperty("total_session_realized_pnl")]
        public string? TotalSessionRealizedPnl { get; set; }

        /// <summary>
        /// Unlike the string fields, this bool is not nullable, so a payload without is_liquidating
        /// reads as false, which cannot be told apart from an explicit false.
        /// </summary>
        [JsonProperty("is_liquidating")]
        public bool IsLiquidating { get; set; }

        [JsonProperty("total_effective_leverage")]
        public string? TotalEffectiveLeverage { get; set; }

        [JsonProperty("position_limit")]
        public string? PositionLimit { get; set; }

        [JsonProperty("used_position_limit")]
        public string? UsedPositionLimit { get; set; }

        /// <summary>
        /// Per-instrument breakdown; it stays null rather than empty when the key is missing, so
        /// check for null before iterating.
        /// </summary>
        [JsonProperty("position_balances")]
        public List<InstrumentBalance>? PositionBalances { get; set; }
    }
}
