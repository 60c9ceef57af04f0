/*
 * Holds one futures account update from an HTX WebSocket message, filled by Newtonsoft from
 * snake_case keys such as "margin_balance". Every field is nullable and every key uses
 * NullValueHandling.Ignore. A key that is missing or null therefore leaves the property null
 * instead of zero, so a reader can tell an unreported figure from a real 0. The three lists reuse
 * HtxFutureCrossSwap for their entries. When the object is serialized back, null properties are
 * left out of the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    public class HtxFutureAccountUpdate : IWebSocketResponse
    {
        private string _marginAsset;
        private decimal? _marginStatic;
        private decimal? _crossMarginStatic;
        private decimal? _marginBalance;
        private decimal? _crossProfitUnreal;
        private decimal? _marginFrozen;
        private decimal? _withdrawAvailable;
        private decimal? _crossRiskRate;
        /// <summary>
        /// Null, not an empty list, when the message has no "cross_swap" key, so check for null
        /// before iterating. CrossFuture and IsolatedSwap follow the same rule.
        /// </summary>
        private List<HtxFutureCrossSwap> _crossSwap;
        private List<HtxFutureCrossSwap> _crossFuture;
        private List<HtxFutureCrossSwap> _isolatedSwap;

        [JsonProperty("margin_asset", NullValueHandling = NullValueHandling.Ignore)]
        public string MarginAsset
        {
            get { return _marginAsset; }
            set { _marginAsset = value; }
        }

        [JsonProperty("margin_static", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? MarginStatic
        {
            get { return _marginStatic; }
            set { _marginStatic = value; }
        }

        [JsonProperty("cross_margin_static", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CrossMarginStatic
        {
            get { return _crossMarginStatic; }
            set { _crossMarginStatic = value; }
        }

        [JsonProperty("margin_balance", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? MarginBalance
        {
            get { return _marginBalance; }
            set { _marginBalance = value; }
        }

        [JsonProperty("cross_profit_unreal", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CrossProfitUnreal
        {
            get { return _crossProfitUnreal; }
            set { _crossProfitUnreal = value; }
        }

        [JsonProperty("margin_frozen", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? MarginFrozen
        {
            get { return _marginFrozen; }
            set { _marginFrozen = value; }
        }

        [JsonProperty("withdraw_available", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? WithdrawAvailable
        {
            get { return _withdrawAvailable; }
            set { _withdrawAvailable = value; }
        }

        /// <summary>
        /// Nullable decimal like the other amounts, so an absent rate reads as null; check HasValue
        /// before using it in arithmetic.
        /// </summary>
        [JsonProperty("cross_risk_rate", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CrossRiskRate
        {
            get { return _crossRiskRate; }
            set { _crossRiskRate = value; }
        }

        [JsonProperty("cross_swap", NullValueHandling = NullValueHandling.Ignore)]
        public List<HtxFutureCrossSwap> CrossSwap
        {
            get { return _crossSwap; }
            set { _crossSwap = value; }
        }

        /// <summary>
        /// Same element type as CrossSwap, so the entries in the three lists are told apart only by
        /// their fields, such as ContractType or BusinessType, not by their type.
        /// </summary>
        [JsonProperty("cross_future", NullValueHandling = NullValueHandling.Ignore)]
        public List<HtxFutureCrossSwap> CrossFuture
        {
            get { return _crossFuture; }
            set { _crossFuture = value; }
        }

        [JsonProperty("isolated_swap", NullValueHandling = NullValueHandling.Ignore)]
        public List<HtxFutureCrossSwap> IsolatedSwap
        {
            get { return _isolatedSwap; }
            set { _isolatedSwap = value; }
        }
    }
}
